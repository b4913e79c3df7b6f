/*
 * Stack entry for one opening of a view, carrying only the UIType that ContextManager resolves to
 * the view.
 */
namespace ZendaRa
{
    /// <summary>
    /// 界面上下文：一个界面在栈里的一次打开，记住它的界面类型
    /// </summary>
    public class BaseContext
    {
        public UIType ViewType { get; private set; }

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }
}
