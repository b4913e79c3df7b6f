using ZendaRa.StrategyGameKit;

/// <summary>
/// 免疫冰冻（CharacterHurtBox里判断）
/// </summary>
public class Buff_AntiFreeze : Buff
{
}
