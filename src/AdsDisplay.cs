/*
 * Shows the profile's ad count in a UI text and keeps it current. It refreshes on Start and
 * OnEnable, and subscribes Refresh to the profile's AdsFinishedEvent only while the component is
 * enabled. A button click plays only a click tone. adsFinshed adds one to the count, posts a
 * WATCHADS_END notification and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using Admanager;

public class AdsDisplay : MonoBehaviour {
    public Text coinText;
    public Button watchAdsBtn;
    // Use this for initialization
    void Start () {
        Refresh();


        // Clearing the runtime listeners first means watchAds is attached exactly once.
        watchAdsBtn.onClick.RemoveAllListeners();

        watchAdsBtn.onClick.AddListener(watchAds);
    }

    void watchAds()
    {
        ZendaRa.AudioManager.Instance.PlayTone("UI_Click");
      
    }

    void adsFinshed()
    {
        StrategyGameData.Instance.profile.AdsCount += 1;
        Singleton<XJEventManager>.Instance.PostNotification(XJEventType.WATCHADS_END, this, System.EventArgs.Empty);

        Refresh();
    }
    
    public void Refresh()
    {
      
        if (coinText != null)
        {
            coinText.text = StrategyGameData.Instance.profile.AdsCount.ToString();
          
        }
    }

    void OnEnable()
    {
        Refresh();

        StrategyGameData.Instance.profile.AdsFinishedEvent += Refresh;
    }

    void OnDisable()
    {
        // The null check skips unsubscribing when the data singleton is already gone.
        if(StrategyGameData.Instance!=null)
            StrategyGameData.Instance.profile.AdsFinishedEvent -= Refresh;
    }
}
