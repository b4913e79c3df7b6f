/*
 * Pairs a UI prefab path with a name cut from that path.
 */
namespace ZendaRa
{
    /// <summary>
    /// 界面类型：预制体路径，名字取路径最后一段
    /// </summary>
    public class UIType
    {
        public string Path { get; private set; }
        public string Name { get; private set; }

        public UIType(string path)
        {
            Path = path;
            // "UI/Shop" gives "Shop"; a path without a slash gives the whole path.
            Name = path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
