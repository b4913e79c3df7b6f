using ZendaRa.StrategyGameKit;

/// <summary>
/// 免疫眩晕（CharacterHurtBox里判断）
/// </summary>
public class Buff_AntiDizzy : Buff
{
}
