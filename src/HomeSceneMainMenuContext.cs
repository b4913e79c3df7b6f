using ZendaRa;

/// <summary>
/// 主界面菜单控制器
/// </summary>
public class HomeSceneMainMenuContext : BaseContext
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public HomeSceneMainMenuContext() : base(Singleton<UIManager>.Instance.GetUIType("HomeSceneMainMenuView")) { }
}
