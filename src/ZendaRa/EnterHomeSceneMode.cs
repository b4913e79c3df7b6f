/*
 * Plain enum with default numbering, so HomeView is 0 and HomeView_Map is 3.
 */
namespace ZendaRa
{
    /// <summary>
    /// 回到主场景时打开哪个界面
    /// </summary>
    public enum EnterHomeSceneMode
    {
        HomeView,
        ChooseModeView,
        HomeView_Character,
        HomeView_Map
    }
}
