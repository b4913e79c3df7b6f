// The host's scene builders: each creates only the objects its scene starts with, and their inspector values.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

namespace Play
{
    public static class Scenes
    {
        public const string Boot = "Boot";
        public const string Home = "HomeScene";
        public const string Fight = "FightScene";

        public static void Register()
        {
            PlayerLoop.RegisterScene(Boot, BuildBoot);
            PlayerLoop.RegisterScene(Home, BuildHome);
            PlayerLoop.RegisterScene(Fight, BuildFight);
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

        /// <summary>
        /// The battlefield: the camera that follows the drag target, the ground with its collider, the lanes
        /// (entry 0 for the campaign, entry 1 for the other modes) and the managers that start the fight.
        /// </summary>
        static void BuildFight()
        {
            Camera camera = MainCamera();
            camera.gameObject.AddComponent<CameraMove>();
            camera.gameObject.AddComponent<CameraShake>();
            // The battle's views are drawn by the main camera (Screen Space - Camera): the spell cards stand where the
            // touches that drag them fall.
            Canvas ui = MakeUIRoot().GetComponent<Canvas>();
            ui.renderMode = RenderMode.ScreenSpaceCamera;
            ui.worldCamera = camera;

            GameObject bg = new GameObject("BGRoot");
            bg.tag = "BGRoot";
            GameObject colliders = new GameObject("Collider");
            colliders.transform.SetParent(bg.transform, false);
            GameObject ground = new GameObject("Ground");
            ground.transform.SetParent(colliders.transform, false);
            // The first layer named gets number 8, the one DamageBox takes for the ground.
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.transform.localPosition = new Vector3(0f, -4.5f, 0f);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);

            GameObject target = new GameObject("CameraTarget");

            GameObject managers = new GameObject("FightSceneManager");
            managers.AddComponent<CharacterLoader>();
            SceneController controller = managers.AddComponent<SceneController>();
            controller.mainCamera = camera;
            controller.targetObj = target.transform;
            controller.worldLeftLimit = -3f;
            controller.worldRightLimit = 3f;
            FightSceneManager fight = managers.AddComponent<FightSceneManager>();
            fight.PointConfig = new[] { Lanes("MainMission"), Lanes("Endless") };

            // The developers' aid: the arrow keys speed the fight up or slow it down.
            new GameObject("TimeMachine").AddComponent<TimeMachine>();
        }

        /// <summary>The bases at the two ends, each side's spawn column in front of its base, the leader behind its base.</summary>
        static PointConfig Lanes(string name)
        {
            return new PointConfig
            {
                ConfigName = name,
                PlayerBornPointX = -7f,
                EnemyBornPointX = 7f,
                PlayerBasePosition = new Vector3(-8.5f, -2.6f, 0f),
                EnemyBasePosition = new Vector3(8.5f, -2.6f, 0f),
                MainPlayerPosition = new Vector3(-9.2f, -2.6f, 0f),
                MoveRange_X_Min = -9f,
                MoveRange_X_Max = 9f,
                FlyRange_Y_Max = 4f,
                CharacterBornOffsetY = -3.5f
            };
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
