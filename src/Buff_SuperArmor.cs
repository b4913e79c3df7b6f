using ZendaRa.StrategyGameKit;

/// <summary>
/// 霸体：不会被击退、击飞（CharacterHurtBox里判断）
/// </summary>
public class Buff_SuperArmor : Buff
{
}
