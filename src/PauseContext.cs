/*
 * Context for the pause screen, bound to the UI type named PauseView.
 */
using ZendaRa;

/// <summary>
/// 战斗暂停界面的上下文
/// </summary>
public class PauseContext : BaseContext
{
    public PauseContext() : base(Singleton<UIManager>.Instance.GetUIType("PauseView"))
    {
    }
}
