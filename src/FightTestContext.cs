/*
 * Context bound to the UI type registered under the name FightViewTest.
 */
using ZendaRa;

public class FightTestContext : BaseContext
{
    public FightTestContext() : base(Singleton<UIManager>.Instance.GetUIType("FightViewTest"))
    {
    }
}
