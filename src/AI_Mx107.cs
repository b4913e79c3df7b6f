using ZendaRa.StrategyGameKit;

/// <summary>
/// Mx107系列单位的AI，行为与AI_Mx100相同
/// </summary>
public class AI_Mx107 : AI_Mx100
{
}
