/*
 * Diamond-priced counterpart of the gold button. Init shows diamondNeed, colours it red or light
 * green by whether Diamond covers it, and wires a click handler that deducts diamonds and runs the
 * caller's callback. A full-level object disables the button and hides the price. While enabled,
 * diamondRefreshEvent recolours against the object Init stored.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ZendaRa;
using ZendaRa.StrategyGameKit;


namespace ZendaRa {
		public class ButtonDiamond : MonoBehaviour {
				/// <summary>
				/// Light green for an affordable price: RGB 125/255, 1, 120/255.
				/// </summary>
				Color canBuyColor = new Color(125f/255f,1,120f/255f);
				public Text coinText;
				public Text coinDescribeText;
				public Image coinImg;
				ZendaRaObject zendaRaObject;
				
				void OnEnable () {
						StrategyGameData.Instance.profile.diamondRefreshEvent += diamondRefresh;
				}
				
				void OnDisable () {
						if (StrategyGameData.Instance != null) {
								StrategyGameData.Instance.profile.diamondRefreshEvent -= diamondRefresh;
						}
				}

				private void diamondRefresh (int gap)
				{
						// gap is ignored; only the current Diamond total against diamondNeed
						// decides the colour.
						if(StrategyGameData.Instance.profile.Diamond < zendaRaObject.diamondNeed){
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
						// Maxed state: the disabled Button component no longer fires clicks, and
						// the price and icon are hidden.
						if (isFullLevel) {
							button.enabled = false;
							button.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
							coinText.color = Color.white;
							coinText.gameObject.SetActive(false);
							coinImg.gameObject.SetActive(false);
							coinDescribeText.text = LTLocalization.GetText("21");
						} else {
							if (StrategyGameData.Instance.profile.Diamond < zendaRaObject.diamondNeed) {
								coinText.color = Color.red;
							} else {
								coinText.color = canBuyColor;
							}
							coinText.text = zendaRaObject.diamondNeed + "";
						}
					}

					button.onClick.RemoveAllListeners();
					// Each Init replaces this handler; the cost is read from the object captured
					// when Init ran.
					button.onClick.AddListener(delegate {
							AudioManager.Instance.PlayTone ("UI_Click");
							// For example, 40 diamonds against a price of 30 leaves 10, then the
							// callback runs; 20 leaves Diamond unchanged and pushes tip "13" with
							// the three flags shown.
							if (StrategyGameData.Instance.profile.Diamond >= zendaRaObject.diamondNeed) {// 扣钱
								StrategyGameData.Instance.profile.Diamond -= zendaRaObject.diamondNeed;
								if (successEvent != null) {
									successEvent ();
								}
							} else {
								Singleton<ContextManager>.Instance.Push(new CommonTipContext("13",false,false,true));
							}
						});
				}
		}
}
