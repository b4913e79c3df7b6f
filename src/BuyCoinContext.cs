/*
 * Context for the UI type registered under the name "Shop".
 */
using ZendaRa;

public class BuyCoinContext : BaseContext
{
    public BuyCoinContext() : base(Singleton<UIManager>.Instance.GetUIType("Shop"))
    {

    }
}
