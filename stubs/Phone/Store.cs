// Stand-in of the store plug-ins' Java classes: com.ralvelio.addwatchvideo.AddMoreGame and
// com.ralvelio.MotoHillBikeRacing.AddMoreGame (more-games buttons), com.ponygames.addwatchvideo.AddPrivacyPolicy
// (the privacy-policy button). They show and hide native buttons, which this phone does not draw.
using UnityEngine;

namespace Phone.com.ralvelio.addwatchvideo
{
    [JavaClass(Name)]
    public static class AddMoreGame
    {
        public const string Name = "com.ralvelio.addwatchvideo.AddMoreGame";

        public static void GetUserInfoAdd()
        {
            Device.Called(Name, "GetUserInfoAdd");
        }

        public static void GetUserInfoRemove()
        {
            Device.Called(Name, "GetUserInfoRemove");
        }
    }
}

namespace Phone.com.ralvelio.MotoHillBikeRacing
{
    [JavaClass(Name)]
    public static class AddMoreGame
    {
        public const string Name = "com.ralvelio.MotoHillBikeRacing.AddMoreGame";

        public static void JumpLeisureSubject()
        {
            Device.Called(Name, "JumpLeisureSubject");
        }
    }
}

namespace Phone.com.ponygames.addwatchvideo
{
    [JavaClass(Name)]
    public static class AddPrivacyPolicy
    {
        public const string Name = "com.ponygames.addwatchvideo.AddPrivacyPolicy";

        public static void GetPrivatePolicyButton()
        {
            Device.Called(Name, "GetPrivatePolicyButton");
        }

        public static void RemovePrivatePolicyButton()
        {
            Device.Called(Name, "RemovePrivatePolicyButton");
        }
    }
}
