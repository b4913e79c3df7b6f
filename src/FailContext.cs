/*
 * Context that binds the fail screen to the UI type registered as FailView.
 */
using ZendaRa;

public class FailContext : BaseContext
{
    public FailContext() : base(Singleton<UIManager>.Instance.GetUIType("FailView"))
    {
    }
}
