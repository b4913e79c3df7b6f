/*
 * Lazily creates one T per type argument the first time Instance is read, and returns that same
 * object afterwards.
 */
namespace ZendaRa
{
    /// <summary>
    /// 普通类的全局单例，第一次取用时创建
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // For a reference T, a new instance is made only while the field is still null.
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
