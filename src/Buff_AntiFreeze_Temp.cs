using ZendaRa.StrategyGameKit;

/// <summary>
/// 暂时免疫冰冻（CharacterHurtBox里判断）
/// </summary>
public class Buff_AntiFreeze_Temp : Buff
{
}
