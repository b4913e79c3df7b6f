/*
 * Connects Unity to a Java-side payment object on Android. Start gets the current activity and
 * passes it, with the app id, merchant id and key from ZendaRaData's WXPayConfig, to the Java
 * class's static Init, and keeps the object it returns. PayFunction records the goods id and
 * callback and calls LocationPayReq on that object, passing this GameObject's name and the name of
 * RecallFunction. RecallFunction takes the result string. The isPaying flag blocks new requests
 * from the time PayFunction sends one until RecallFunction runs.
 */
using UnityEngine;
using System;

namespace ZendaRa
{
    public class WXPayInterface : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and
        /// after it is destroyed.
        /// </summary>
        public static WXPayInterface Instance;
        private const string describe = "desc";

        AndroidJavaObject wxpObject;
        bool isPaying;
        string goodsID;
        Action<string, bool> successAction;
        private void Awake()
        {
            Instance = this;
        }
        void OnDestroy()
        {
            Instance = null;
        }

        void Start()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
             
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.tmgp.com.examplestudio.demogame.WXPay");
            // ZendaRaData.Instance is only assigned by that asset's Init, which has to have run
            // before this Start.
            WXPayConfig wXPayConfig = ZendaRaData.Instance.wxConfig;
            wxpObject = jc.CallStatic<AndroidJavaObject>("Init", activity, wXPayConfig.appId, wXPayConfig.mchId,wXPayConfig.apiKey);
        }

        /// <summary>  
        /// 微信支付功能
        /// </summary>
        /// <param name="id">支付ID</param>  
        /// <param name="money">支付钱数</param>
        /// <param name="describe_">支付描述</param>  
        public void PayFunction(string id, float money,Action<string, bool> success, string describe_ = "应用内购买" )
        {
            Debug.Log("微信支付开始~~~~");

            // While a request is outstanding, later calls return here without sending anything or
            // replacing the stored id and callback.
            if (isPaying)
                return;
            
            UnityEngine.Debug.Log("微信认证---调用微信支付------------------");

            Debug.Log("微信支付中~~~~");
            isPaying = true;
            goodsID = id;
            successAction = success;
            object[] args = new object[5] { money.ToString(), describe, "https://www.baidu.com", gameObject.name, "RecallFunction" };
            wxpObject.Call("LocationPayReq", args);
        }


        public void RecallFunction(string s)
        {
            // Any result clears the flag, but only "0" calls back, passing the id saved by
            // PayFunction; any other string calls nothing.
            isPaying = false;
            if (s == "0")
            {
                successAction(goodsID, true);
                //发放物品
            }
        }
    }
}
