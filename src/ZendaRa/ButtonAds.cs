/*
 * Sets up a button that pays for a ZendaRaObject with the profile's ad credits (AdsCount). Init
 * paints the price, colours it by affordability and wires a click handler that deducts the cost
 * and runs the caller's callback. While enabled, AdsFinishedEvent re-runs the colouring through
 * adsRefresh against the object Init stored. A full-level object instead disables the button and
 * hides the price. Init must be called again for each new object, because it replaces the click
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ZendaRa;
using ZendaRa.StrategyGameKit;


namespace ZendaRa {
		/// <summary>
		/// Button that pays for an ZendaRaObject with the profile's ad credits (AdsCount) and then
		/// runs the caller's success callback.
		/// </summary>
		public class ButtonAds : MonoBehaviour {
				/// <summary>
				/// Price label, hidden in the maxed state.
				/// </summary>
				public Text adsCoinText;
				/// <summary>
				/// Caption text, coloured together with adsCoinText. When null, Init skips all
				/// display setup but still wires the click.
				/// </summary>
				public Text adsText;
				public Image coinImg;
				/// <summary>
				/// Last object given to Init, read by adsRefresh. The click handler captures Init's
				/// parameter instead.
				/// </summary>
				ZendaRaObject zendaRaObject;
				
				void OnEnable () {
						StrategyGameData.Instance.profile.AdsFinishedEvent += adsRefresh;
				}
				
				void OnDisable () {
						if (StrategyGameData.Instance != null) {
								StrategyGameData.Instance.profile.AdsFinishedEvent -= adsRefresh;
						}
				}

				/// <summary>
				/// Recolours against the object stored by Init; before Init has run, and in the
				/// maxed state, there is no price to colour.
				/// </summary>
				private void adsRefresh ()
				{
						if (zendaRaObject == null || !GetComponent<Button>().enabled) {
								return;
						}
						// Equal counts count as affordable. For example, AdsCount 3 against
						// adsNeed 5 is red, and 5 against 5 is green, matching the >= test used
						// when paying.
						if(StrategyGameData.Instance.profile.AdsCount < zendaRaObject.adsNeed){
								adsCoinText.color = Color.red;
								adsText.color = Color.red;
						}else{
								adsCoinText.color = Color.green;
								adsText.color = Color.green;
						}
				}
				
				public void Init (ZendaRaObject zendaRaObject,System.Action successEvent, bool isFullLevel = false)
				{
						// A null object returns before the button is touched, so any earlier click
						// handler stays in place.
						if (zendaRaObject == null) {
								return;
						}
						this.zendaRaObject = zendaRaObject;
						Button button = GetComponent<Button>();
						if (button == null) {
								Debug.LogError ("CoinButton 为空");
								return;
						}
						if (adsText != null) { //固定文字
								// A reused button may still be in an earlier maxed state.
								button.enabled = true;
								adsCoinText.gameObject.SetActive(true);
								coinImg.gameObject.SetActive(true);
								ZendaRaObjectType zendaRaObjectType = zendaRaObject.objectType;
								// Each case casts by objectType. If objectType disagrees with the
								// object's runtime type, the cast throws InvalidCastException.
								switch (zendaRaObjectType) { 
								case ZendaRaObjectType.CHARACTER: //购买角色
										CharacterData characterData = (CharacterData)zendaRaObject;
										// Maxed state: with the Button component disabled its
										// click listener no longer fires, and the greyed sprite,
										// white text and hidden price show that nothing is left to
										// buy.
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsText.color = Color.white;
												adsCoinText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
												adsText.text = LTLocalization.GetText("21");
										} else {
												// Red when the player has fewer credits than the
												// price, green otherwise. The same check is repeated
												// in each case.
												if (StrategyGameData.Instance.profile.AdsCount < characterData.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = characterData.adsNeed + "";
										}
										break;
								case ZendaRaObjectType.CHARACTERGROW:
										CharacterGrowData characterGrowData = (CharacterGrowData)zendaRaObject;
										// Unlike the other maxed branches, this one keeps
										// adsText's current wording.
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsText.color = Color.white;
												adsCoinText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
										} else {
												if (StrategyGameData.Instance.profile.AdsCount < characterGrowData.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = characterGrowData.adsNeed + "";
										}
										break;
								case ZendaRaObjectType.WEAPON: //购买武器
										WeaponData weaponData = (WeaponData)zendaRaObject;
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsText.color = Color.white;
												adsCoinText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
												adsText.text = LTLocalization.GetText("21");
										} else {
												if (StrategyGameData.Instance.profile.AdsCount < weaponData.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = weaponData.adsNeed + "";
										}
										break;
								case ZendaRaObjectType.COMBATSLOT: //解锁战斗槽位
										EmbattleUnlockSlotData embattleUnlockSlotData = (EmbattleUnlockSlotData)zendaRaObject;
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsText.color = Color.white;
												adsCoinText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
												adsText.text = LTLocalization.GetText("21");
										} else {
												if (StrategyGameData.Instance.profile.AdsCount < embattleUnlockSlotData.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = embattleUnlockSlotData.adsNeed + "";
										}
										break;
								case ZendaRaObjectType.COMBATMAGICSLOT://解锁魔法槽位
										EmbattleUnlockMagicSlotData embattleUnlockMagicSlotData = (EmbattleUnlockMagicSlotData)zendaRaObject;
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsText.color = Color.white;
												adsCoinText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
												adsText.text = LTLocalization.GetText("21");
										} else {
												if (StrategyGameData.Instance.profile.AdsCount < embattleUnlockMagicSlotData.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = embattleUnlockMagicSlotData.adsNeed + "";
										}
										break;
								// Any other type, COMBATMAGICSLOT included in the click handler
								// below, reads adsNeed straight from the base object without a
								// cast.
								default:
										if (isFullLevel) {
												button.enabled = false;
												button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
												adsCoinText.color = Color.white;
												adsText.color = Color.white;
												adsCoinText.gameObject.SetActive(false);
												coinImg.gameObject.SetActive(false);
												adsText.text = LTLocalization.GetText("21");
										} else {
												if (StrategyGameData.Instance.profile.AdsCount < zendaRaObject.adsNeed) {
														adsCoinText.color = Color.red;
														adsText.color = Color.red;
												} else {
														adsCoinText.color = Color.green;
														adsText.color = Color.green;
												}
												adsCoinText.text = zendaRaObject.adsNeed + "";
										}
										break;
								}
						}


						// Clears earlier code-added handlers so a reused button pays only for the
						// newest object.
						button.onClick.RemoveAllListeners();
						button.onClick.AddListener(delegate {
								AudioManager.Instance.PlayTone ("UI_Click");
								// objectType is read at click time from the object captured when
								// Init ran.
								ZendaRaObjectType zendaRaObjectType = zendaRaObject.objectType;
								switch (zendaRaObjectType) { 
								case ZendaRaObjectType.CHARACTER: //购买角色
										CharacterData characterData = (CharacterData)zendaRaObject;
										// Pays only with enough credits. For example, 7 credits
										// and a price of 5 leave 2, then the callback runs; 4
										// credits leave the count untouched and show tip "20"
										// instead.
										if (StrategyGameData.Instance.profile.AdsCount >= characterData.adsNeed) {// 扣钱
												StrategyGameData.Instance.profile.AdsCount -= characterData.adsNeed;
												// Writes the price back into the label, which keeps
												// showing the cost after a purchase.
												adsCoinText.text = characterData.adsNeed + string.Empty;
												if (successEvent != null) {
														successEvent ();
												}
										} else {
												Singleton<ContextManager>.Instance.Push(new CommonTipContext("20", true));
										}
										break;
								case ZendaRaObjectType.CHARACTERGROW:
										CharacterGrowData characterGrowData = (CharacterGrowData)zendaRaObject;
										if (StrategyGameData.Instance.profile.AdsCount >= characterGrowData.adsNeed) {// 扣钱
												StrategyGameData.Instance.profile.AdsCount -= characterGrowData.adsNeed;
												adsCoinText.text = characterGrowData.adsNeed + string.Empty;
												if (successEvent != null) {
														successEvent ();
												}
										} else {
												Singleton<ContextManager>.Instance.Push(new CommonTipContext("20", true));
										}
										break;
								case ZendaRaObjectType.WEAPON: //购买武器
										WeaponData weaponData = (WeaponData)zendaRaObject;
										if (StrategyGameData.Instance.profile.AdsCount >= weaponData.adsNeed) {// 扣钱
												StrategyGameData.Instance.profile.AdsCount -= weaponData.adsNeed;
												adsCoinText.text = weaponData.adsNeed + string.Empty;
												if (successEvent != null) {
														successEvent ();
												}
										} else {
												Singleton<ContextManager>.Instance.Push(new CommonTipContext("20", true));
										}
										break;
								case ZendaRaObjectType.COMBATSLOT: //解锁战斗槽位
										EmbattleUnlockSlotData embattleUnlockSlotData = (EmbattleUnlockSlotData)zendaRaObject;
										if (StrategyGameData.Instance.profile.AdsCount >= embattleUnlockSlotData.adsNeed) {// 扣钱
												StrategyGameData.Instance.profile.AdsCount -= embattleUnlockSlotData.adsNeed;
												adsCoinText.text = embattleUnlockSlotData.adsNeed + string.Empty;
												if (successEvent != null) {
														successEvent ();
												}
										} else {
												Singleton<ContextManager>.Instance.Push(new CommonTipContext("20", true));
										}
										break;
								default:
										AudioManager.Instance.PlayTone ("UI_Click");
										// Same pay-then-callback rule, but the label is not
										// rewritten.
										if (StrategyGameData.Instance.profile.AdsCount >= zendaRaObject.adsNeed) {// 扣钱
												StrategyGameData.Instance.profile.AdsCount -= zendaRaObject.adsNeed;
												if (successEvent != null) {
														successEvent ();
												}
										} else {
												Singleton<ContextManager>.Instance.Push(new CommonTipContext("20", true));
										}
										break;
								}
						});
				}	
		}
}
