/*
 * Labels a watch-ads button from a localization key. Its click handler plays the UI click sound.
 */
using UnityEngine;
using ZendaRa;
using UnityEngine.UI;
using LitJson;
using ZendaRa.StrategyGameKit;

namespace ZendaRa {
		public class ButtonWatchAds : MonoBehaviour {
				public Button button;
				public Text buttonText;
				private string adsAvailableKey = string.Empty;
				
				const string adsUnAvailableKey = "19";
			
				public void Init (string ltlocalizationKey, System.Action successEvent)
				{
						adsAvailableKey = ltlocalizationKey;
						buttonText.text = LTLocalization.GetText (adsAvailableKey);
						
						// This local from GetComponent, not the public button field, is what
						// receives the listener.
						Button button = GetComponent<Button>();
						if (button == null) {
								Debug.LogError("Ads Button 为空");
								return;
						}
						button.onClick.RemoveAllListeners();
						button.onClick.AddListener(delegate {
								AudioManager.Instance.PlayTone("UI_Click");
						});
				}
		}
}
