/*
 * Context that opens the view found under the UI type name FightCharacterSelectView.
 */
using ZendaRa;

/// <summary>
/// 布阵界面的上下文
/// </summary>
public class FightCharacterSelectContext : BaseContext
{
    public FightCharacterSelectContext() : base(Singleton<UIManager>.Instance.GetUIType("FightCharacterSelectView"))
    {
    }
}
