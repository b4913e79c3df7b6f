/*
 * Holds a screen aspect field that is not set here, and two actions that only write a debug log
 * line.
 */
using UnityEngine;

namespace ZendaRa
{
    public static class Utility
    {
        //屏幕宽高比
        public static float DeviceAspect;

        //打开商店评价页
        public static void RateUs()
        {
            Debug.Log("====> Utility.RateUs " + Application.identifier);
        }

        public static void SendEmail(string address)
        {
            Debug.Log("====> Utility.SendEmail " + address);
        }
    }
}
