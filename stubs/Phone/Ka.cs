// Stand-in of the Java class edu.Ka, the phone's ad and notice SDK facade: ads (banner, native, video), toasts and
// the age notice. This phone has no ad to show: a video asked with a callback answers "adfail".
using UnityEngine;

namespace Phone.edu
{
    [JavaClass(Name)]
    public static class Ka
    {
        public const string Name = "edu.Ka";

        /// <summary>Shows an ad of a kind ("banner", "native", "video") in a slot; no answer.</summary>
        public static void showKds(string kind, int slot)
        {
            Device.Called(Name, "showKds", kind, slot);
        }

        /// <summary>Shows an ad and answers through callback "objectName,method,payload": no ad, so "adfail".</summary>
        public static void showKds(string kind, int slot, string callback)
        {
            Device.Called(Name, "showKds", kind, slot, callback);
            Device.SendBack(callback, "adfail");
        }

        public static void toast(string text)
        {
            Device.Called(Name, "toast", text);
        }

        /// <summary>Shows the age-rating notice with the game's feature text; the five numbers are its layout.</summary>
        public static void showAge(string text, int a, int b, int c, int d, int e)
        {
            Device.Called(Name, "showAge", text, a, b, c, d, e);
        }

        public static void closeAge()
        {
            Device.Called(Name, "closeAge");
        }
    }
}
