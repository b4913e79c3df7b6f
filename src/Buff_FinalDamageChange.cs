/*
 * Scales the holder's damage by a factor read once in Init.
 */
using ZendaRa.StrategyGameKit;

/// <summary>
/// 最终伤害变化：持有者造成的伤害乘以(1 + value)，value为0.2即增伤20%，-0.5即减半
/// </summary>
public class Buff_FinalDamageChange : Buff
{
	private float value;

	public override void Init(BuffInfo buffInfo, Character character_causer, Character character_goal)
	{
		base.Init(buffInfo, character_causer, character_goal);
		// An override on the BuffInfo wins over the data table's value.
		value = buffInfo.OverrideValue ? buffInfo.OverridedValue : buffInfo.BuffData.value;
	}

	public float CalculateDamage(float damage)
	{
		// Example: value -1 turns any damage into 0.
		return damage * (1 + value);
	}
}
