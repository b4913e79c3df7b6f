// The host's scene builders: each creates only the objects its scene starts with, and their inspector values.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
            framework.gameDataToLoad = new[] { "Data/ZendaRaData", "Data/StrategyGameData", "Data/WiardGameData" };
            framework.useServerTime = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TIME_SERVER_URL"));
        }

        static void BuildHome()
        {
            MainCamera();
            MakeUIRoot();
            new GameObject("HomeSceneManager").AddComponent<HomeSceneManager>();
        }

        /// <summary>The main camera, orthographic as the game's 2D scenes have it.</summary>
        static Camera MainCamera()
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);
            return go.AddComponent<Camera>();
        }

        /// <summary>The root the views are opened under.</summary>
        static GameObject MakeUIRoot()
        {
            GameObject go = new GameObject("UIRoot");
            go.tag = "UIRoot";
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            go.AddComponent<ScreenAdaptation>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return go;
        }
    }
}
