using ZendaRa;

/// <summary>
/// Context that opens the "FightView" UI type.
/// </summary>
public class FightViewContext : BaseContext
{
    public FightViewContext() : base(Singleton<UIManager>.Instance.GetUIType("FightView"))
    {
    }
}
