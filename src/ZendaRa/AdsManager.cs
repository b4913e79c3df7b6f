/*
 * Singleton MonoBehaviour that calls a static Java method through Unity's Android bridge to show
 * an interstitial ad. Any exception from the bridge is caught and only logged, so the call returns
 * normally.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 广告管理：插屏广告交给手机端的广告SDK
    /// </summary>
    public class AdsManager : MonoBehaviour
    {
        public static AdsManager Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void ShowInterstitialAds()
        {
            try
            {
                AndroidJavaClass ka = new AndroidJavaClass("edu.Ka");
                ka.CallStatic("showKds", "interstitial", 1);
            }
            catch
            {
                Debug.Log("====> AdsManager.ShowInterstitialAds==catch");
            }
        }
    }
}
