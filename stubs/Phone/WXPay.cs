// Stand-in of the Java classes behind WeChat pay: com.unity3d.player.UnityPlayer (the game's activity) and
// com.tencent.tmgp.com.examplestudio.demogame.WXPay. No payment is made: a pay request answers "-1", not "0".
using UnityEngine;

namespace Phone.com.unity3d.player
{
    [JavaClass(Name)]
    public static class UnityPlayer
    {
        public const string Name = "com.unity3d.player.UnityPlayer";

        private static readonly UnityPlayerActivity activity = new UnityPlayerActivity();

        public static UnityPlayerActivity currentActivity
        {
            get
            {
                Device.Read(Name, "currentActivity");
                return activity;
            }
        }
    }

    /// <summary>The game's activity, as a Java object the game hands on.</summary>
    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public sealed class UnityPlayerActivity
    {
    }
}

namespace Phone.com.tencent.tmgp.com.examplestudio.demogame
{
    [JavaClass(Name)]
    public sealed class WXPay
    {
        public const string Name = "com.tencent.tmgp.com.examplestudio.demogame.WXPay";

        /// <summary>Sets up WeChat pay for the activity; the API key is not logged.</summary>
        public static WXPay Init(AndroidJavaObject activity, string appId, string mchId, string apiKey)
        {
            Device.Called(Name, "Init", activity, appId, mchId, "(key)");
            return new WXPay();
        }

        /// <summary>Asks to pay money; no payment is made, so method(objectName) gets "-1" (WeChat's error code; "0" is paid).</summary>
        public void LocationPayReq(string money, string description, string url, string objectName, string method)
        {
            Device.Called(Name, "LocationPayReq", money, description, url, objectName, method);
            Device.SendBack(objectName, method, "-1");
        }
    }
}
