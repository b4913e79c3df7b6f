/*
 * Carries the slot type and id for BuySlotView. Each construction makes the new object the static
 * Instance that the view reads.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class BuySlotContext : BaseContext {
	public FightCombatSlotType fightCombatSlotType;

	public string id;

	public static BuySlotContext Instance;

	public BuySlotContext (FightCombatSlotType fightCombatSlotType, string id) : base (Singleton<UIManager>.Instance.GetUIType ("BuySlotView")) {
		Instance = this;
		this.fightCombatSlotType = fightCombatSlotType;
		this.id = id;

	}

}
