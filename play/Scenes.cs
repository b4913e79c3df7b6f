// The host's scene builders: each creates only the objects its scene starts with, and their inspector values.
using System;
using UnityEngine;
using ZendaRa;

namespace Play
{
    public static class Scenes
    {
        public const string Boot = "Boot";
        public const string Home = "HomeScene";

        public static void Register()
        {
            PlayerLoop.RegisterScene(Boot, BuildBoot);
            PlayerLoop.RegisterScene(Home, BuildHome);
        }

        static void BuildBoot()
        {
            GameObject go = new GameObject("ZendaRaFramework");
            ZendaRaFramework framework = go.AddComponent<ZendaRaFramework>();
            framework.gameDataToLoad = new[] { "Data/ZendaRaData" };
            framework.useServerTime = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TIME_SERVER_URL"));
        }

        static void BuildHome()
        {
        }
    }
}
