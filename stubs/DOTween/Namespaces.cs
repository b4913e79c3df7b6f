// Stand-in of DOTween's sub-namespaces that the game names only in `using` lines (BuyCoinView.cs).
// Nothing in them is called, so each holds one empty placeholder type that makes the namespace exist.

namespace DG.Tweening.Core
{
    internal static class CorePlaceholder
    {
    }
}

namespace DG.Tweening.Plugins
{
    internal static class PluginsPlaceholder
    {
    }
}

namespace DG.Tweening.Plugins.Core
{
    internal static class PluginsCorePlaceholder
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class PathCorePlaceholder
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class OptionsPlaceholder
    {
    }
}
