using ZendaRa;


/// <summary>
/// The activity UI context.
/// </summary>
public class AcitivityContext : BaseContext
{
    /// <summary>
    /// Opens the view registered as "AcitivityView".
    /// </summary>
    public AcitivityContext() : base(Singleton<UIManager>.Instance.GetUIType("AcitivityView"))
    {

    }
}
