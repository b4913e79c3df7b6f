/*
 * Shows ad progress toward a ZendaRaObject's adsNeed as a fill bar and a text label. The count
 * comes from the object's own AdsFinished when privateAds is set, and otherwise from the shared
 * profile AdsCount. Init stores the object and callback and redraws. OnEnable redraws as well, but
 * does nothing until Init has supplied an object.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

namespace ZendaRa {
		//广告进度条按钮
		public class ButtonAdsProgress : MonoBehaviour {
				/// <summary>
				/// Shows ad progress toward zendaRaObject.adsNeed as a fill bar and an "n/need"
				/// label.
				/// </summary>
				public Image progressBar;
				public Text progressText;
				ZendaRaObject zendaRaObject;
				System.Action adsFinishedEvent;
				
				void OnEnable () {
					Refresh();
				}
				
				void OnDisable () {
						
				}
				public virtual void Refresh()
				{
					if(zendaRaObject==null){
						return;
					}
					int adsNum = 0;
					// Per-object progress, not the shared ad credits. For example, 2 finished of 5
					// needed gives fill 0.4 and the label "2/5".
					if (zendaRaObject.privateAds) {
							adsNum = zendaRaObject.AdsFinished;
							if (progressBar != null) {
									// Image.fillAmount clamps to 0–1, so 7 of 5 fills the bar
									// completely while the label still reads "7/5".
									progressBar.fillAmount = (float)adsNum / (float)zendaRaObject.adsNeed;
							}
							if (progressText != null) {
									progressText.text = adsNum + "/" + (float)zendaRaObject.adsNeed;
							}
							
					} else {
							adsNum = StrategyGameData.Instance.profile.AdsCount;
							if (progressBar != null) {
									progressBar.fillAmount = (float)adsNum / (float)zendaRaObject.adsNeed;
							}
							if (progressText != null) {
									progressText.text = adsNum + "/" + (float)zendaRaObject.adsNeed;
							}
					}
				}

				public virtual void OnAdsFinished(){}
				
				/// <summary>
				/// Subclasses can override this; the base stores the callback in adsFinishedEvent
				/// and only clears code-added click listeners.
				/// </summary>
				public virtual void Init (ZendaRaObject zendaRaObject, System.Action finishedEvent)
				{
						this.zendaRaObject = zendaRaObject;
						adsFinishedEvent = finishedEvent;
						Button button = GetComponent<Button>();
						if (button == null) {
								Debug.LogError("Ads Button 为空");
								return;
						}

						Refresh();
						button.onClick.RemoveAllListeners();
				}	
		}
}
