using ZendaRa.StrategyGameKit;

/// <summary>
/// 主角的攻击，与Attacks_Mx100相同；Character不替主角调用Attack，由PlayerAI在外部触发
/// </summary>
public class Attacks_Player : Attacks_Mx100
{
}
