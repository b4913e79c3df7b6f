// 这几个命名空间只在using里出现，没有用到其中的类型
namespace ZendaRa.CommonKit
{
    /// <summary>
    /// Each of these three classes is empty, internal by default, and the only declaration in its
    /// namespace.
    /// </summary>
    static class CommonKitPlaceholder
    {
    }
}

namespace ZendaRa.ScreenFramework
{
    static class ScreenFrameworkPlaceholder
    {
    }
}

namespace ZendaRa.AssetbundleKits
{
    static class AssetbundleKitsPlaceholder
    {
    }
}
