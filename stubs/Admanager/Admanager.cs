// Placeholder for the ad plug-in's namespace Admanager: the game only names it in `using` (AdsDisplay.cs,
// HomeSceneManager.cs) and uses no type from it, so one empty type makes the namespace exist.
namespace Admanager
{
    public static class AdmanagerPlaceholder
    {
    }
}

namespace ZendaRa.Admanager
{
    /// <summary>Placeholder: the game names this namespace in a `using` line and uses nothing from it.</summary>
    public static class ZendaRaAdmanagerPlaceholder
    {
    }
}
