/*
 * Sets up a gold-priced purchase button. Init shows goldNeed, colours it by whether the profile's
 * Gold covers it, and wires a click handler that deducts the gold and runs the caller's callback.
 * A full-level object disables the button and hides the price. While enabled, goldRefreshEvent
 * recolours the price against the object Init stored.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ZendaRa;
using ZendaRa.StrategyGameKit;


namespace ZendaRa {
		/// <summary>
		/// Button that pays for an ZendaRaObject with gold (goldNeed) and then runs the caller's
		/// success callback.
		/// </summary>
		public class ButtonCoin : MonoBehaviour {
				/// <summary>
				/// Light green for an affordable price: RGB 125/255, 1, 120/255.
				/// </summary>
				Color canBuyColor = new Color(125f/255f,1,120f/255f);
				public Text coinText;
				public Text coinDescribeText;
				public Image coinImg;
				ZendaRaObject zendaRaObject;
				
				void OnEnable () {
						StrategyGameData.Instance.profile.goldRefreshEvent += GoldRefresh;
				}
				
				void OnDisable () {
						if (StrategyGameData.Instance != null) {
								StrategyGameData.Instance.profile.goldRefreshEvent -= GoldRefresh;
						}
				}

				/// <summary>
				/// gap is unused; the colour depends only on current Gold against the stored
				/// object's goldNeed.
				/// </summary>
				private void GoldRefresh (int gap)
				{
						if(StrategyGameData.Instance.profile.Gold < zendaRaObject.goldNeed){
								coinText.color = Color.red;
						}else{
								coinText.color = canBuyColor;
						}
				}
				
				public void Init (ZendaRaObject zendaRaObject,System.Action successEvent, bool isFullLevel = false)
				{
					if(zendaRaObject==null){
						return;
					}
					this.zendaRaObject = zendaRaObject;
					Button button = GetComponent<Button>();
					if (button == null) {
						Debug.LogError("CoinButton 为空");
						return;
					}
					if (coinText != null) { //固定文字
						// Maxed state: the disabled Button component stops clicks, and the price
						// and coin icon are hidden.
						if (isFullLevel) {
							button.enabled = false;
							button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
							coinText.color = Color.white;
							coinText.gameObject.SetActive(false);
							coinImg.gameObject.SetActive(false);
							coinDescribeText.text = LTLocalization.GetText("21");
						} else {
							// Gold equal to the price counts as affordable, matching the >= test
							// used when paying.
							if (StrategyGameData.Instance.profile.Gold < zendaRaObject.goldNeed) {
								coinText.color = Color.red;
							} else {
								coinText.color = canBuyColor;
							}
							coinText.text = zendaRaObject.goldNeed + "";
						}
					}

					// Replaces any earlier code-added handler, so each click charges only the
					// latest object.
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(delegate {
							AudioManager.Instance.PlayTone ("UI_Click");
							// For example, 150 gold against a price of 120 leaves 30, then the
							// callback runs; 100 gold leaves Gold unchanged and shows tip "14".
							if (StrategyGameData.Instance.profile.Gold >= zendaRaObject.goldNeed) {// 扣钱
								StrategyGameData.Instance.profile.Gold -= zendaRaObject.goldNeed;
								if (successEvent != null) {
									successEvent ();
								}
							} else {
								Singleton<ContextManager>.Instance.Push(new CommonTipContext("14"));
							}
						});
				}
		}
}
