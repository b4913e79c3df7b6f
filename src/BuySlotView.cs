/*
 * Shows the unlock offer for one combat slot, as described by the most recently built
 * BuySlotContext. OnEnter looks up the slot id in the character or magic unlock table. It hides
 * any gold, diamond or ads option whose cost is -1 and initializes the rest with
 * UnlockEmbattleSlot as their completion callback. That callback advances the stored slot counter
 * for the matching type and pops the view; the return button pops it without unlocking.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class BuySlotView : BaseView {

	private Button buttonReturn;
	private Image iconImg;
	private ButtonCoin goldBtn;
	private ButtonAds adsBtn;
	private ButtonDiamond diamondBtn;

	private void InitBuySlotViewOnce () {
		this.buttonReturn = transform.Find ("box_down/return").GetComponent<Button> ();
		this.iconImg = transform.Find ("box_down/main_slot/equip_before/weaponicon").GetComponent<Image> ();
		this.goldBtn = transform.Find ("box_down/main_slot/buyslot/gold/Button_gold").GetComponent<ButtonCoin> ();
		this.diamondBtn = transform.Find ("box_down/main_slot/buyslot/diamond/Button_diamond").GetComponent<ButtonDiamond> ();
		this.adsBtn = transform.Find ("box_down/main_slot/buyslot/ads/Button_ads").GetComponent<ButtonAds> ();

	}

	private void Register () {
		this.buttonReturn.onClick.AddListener (this.OnClickButtonReturn);
	}

	public override void InitOnce () {
		this.InitBuySlotViewOnce ();
		this.Register ();
	}
	public override void OnEnter (BaseContext context) {
		base.OnEnter (context);
		this.gameObject.SetActive (true);

		// Reads BuySlotContext.Instance rather than the context argument. The id must be a key in
		// the chosen dictionary, or the indexer throws KeyNotFoundException.
		if (BuySlotContext.Instance.fightCombatSlotType == FightCombatSlotType.Character) {
			Dictionary<string, EmbattleUnlockSlotData> dic = StrategyGameData.Instance.embattleUnlockConfig.EmbattleUnlockDataDictionary;
			// -1 marks a payment route as unavailable and hides the button's parent group. Any
			// other value shows the group and passes the whole entry to the button.
			if (dic[BuySlotContext.Instance.id].goldNeed == -1) {
				this.goldBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.goldBtn.transform.parent.gameObject.SetActive (true);
				this.goldBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
			if (dic[BuySlotContext.Instance.id].diamondNeed == -1) {
				this.diamondBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.diamondBtn.transform.parent.gameObject.SetActive (true);
				this.diamondBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
			if (dic[BuySlotContext.Instance.id].adsNeed == -1) {
				this.adsBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.adsBtn.transform.parent.gameObject.SetActive (true);
				this.adsBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
		} else {
			Dictionary<string, EmbattleUnlockMagicSlotData> dic = StrategyGameData.Instance.embattleUnlockConfig.EmbattleUnlockMagicDataDictionary;
			if (dic[BuySlotContext.Instance.id].goldNeed == -1) {
				this.goldBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.goldBtn.transform.parent.gameObject.SetActive (true);
				this.goldBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
			if (dic[BuySlotContext.Instance.id].diamondNeed == -1) {
				this.diamondBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.diamondBtn.transform.parent.gameObject.SetActive (true);
				this.diamondBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
			if (dic[BuySlotContext.Instance.id].adsNeed == -1) {
				this.adsBtn.transform.parent.gameObject.SetActive (false);
			} else {
				this.adsBtn.transform.parent.gameObject.SetActive (true);
				this.adsBtn.Init (dic[BuySlotContext.Instance.id], this.UnlockEmbattleSlot, false);
			}
		}

	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so the first unlock stores 1 and each later
	/// unlock adds one. Character and magic slots keep separate counters.
	/// </summary>
	private void UnlockEmbattleSlot () {
		if (BuySlotContext.Instance.fightCombatSlotType == FightCombatSlotType.Character) {
			int currentCombatCharacterSlotId = PlayerPrefs.GetInt ("CurrentCombatCharacterSlotId");
			currentCombatCharacterSlotId++;
			PlayerPrefs.SetInt ("CurrentCombatCharacterSlotId", currentCombatCharacterSlotId);
		} else {
			int currentCombatMagicSlotId = PlayerPrefs.GetInt ("CurrentCombatMagicSlotId");
			currentCombatMagicSlotId++;
			PlayerPrefs.SetInt ("CurrentCombatMagicSlotId", currentCombatMagicSlotId);
		}

		Singleton<ContextManager>.Instance.Pop ();

	}

	/// <summary>
	/// Hides the view instead of destroying it, so the listener from Register stays on the reused
	/// view.
	/// </summary>
	public override void OnExit (BaseContext context) {
		base.OnExit (context);
		this.gameObject.SetActive (false);
	}

	public override void OnPause (BaseContext context) {
		base.OnPause (context);
		this.gameObject.SetActive (false);
	}

	public override void OnResume (BaseContext context) {
		base.OnResume (context);
		this.gameObject.SetActive (true);
	}

	private void OnClickButtonReturn () {

		AudioManager.Instance.PlayTone ("UI_Click");
		Singleton<ContextManager>.Instance.Pop ();
	}
}
