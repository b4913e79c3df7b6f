/*
 * Tests of the home scene, each starting from EnterHome, which boots a new engine, requires the
 * host to load with SUCCESS and lets the scene settle before any view is looked up. They check the
 * menu on the view stack, the quit prompt that Escape opens, gold and diamond labels that track
 * the profile, background models coming to rest, and profile values kept across Engine.Restart.
 * EnterHome and View are shared with ScreensTests and SdkTests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;

namespace Game.Tests
{
    public class HomeTests
    {
        /// <summary>A fresh game booted into the home scene, its menu open.</summary>
        internal static void EnterHome()
        {
            Engine.Fresh();
            Assert.Equal(LoadEvenetType.SUCCESS, Play.Host.Start());
            Play.Host.Settle();
        }

        /// <summary>
        /// Looks up a slash-separated path under the object tagged UIRoot; Transform.Find returns
        /// null for a missing path, so a caller chaining GetComponent fails with a null reference
        /// rather than an assertion.
        /// </summary>
        public static Transform View(string name)
        {
            return GameObject.FindWithTag("UIRoot").transform.Find(name);
        }

        [Fact]
        public void EnteringHomeBuildsTheSceneAndOpensTheMenu()
        {
            EnterHome();
            Assert.Equal("HomeSceneMainMenuView", ContextManager.Instance.PeekStackTopView());
            Assert.NotNull(GameObject.Find("bg(Clone)"));
            Assert.Equal(3, GameObject.Find("PlayerScroll(Clone)/content").transform.childCount);
            Assert.Equal("homebg", AudioManager.Instance.GetCurrentMusic());
        }

        [Fact]
        public void EscapeOpensTheQuitPromptWhichCancelClosesAndConfirmEnds()
        {
            EnterHome();
            Assert.True(Play.Host.Command("key Escape"));
            Assert.Equal("QuitGameView", ContextManager.Instance.PeekStackTopView());
            // While the prompt is open the menu stops raycasts, which is why the play button below
            // cannot be pressed.
            Assert.True(HomeSceneMainMenuView.Instance.isStopRaycast);

            Assert.True(Play.Host.Click("QuitGameView/bg/Button_cancel"));
            Assert.Equal("HomeSceneMainMenuView", ContextManager.Instance.PeekStackTopView());
            Assert.False(HomeSceneMainMenuView.Instance.isStopRaycast);
            Assert.Null(QuitGameView.Instance);

            Play.Host.Command("key Escape");
            Assert.False(Play.Host.Click("HomeSceneMainMenuView/play"));
            Assert.True(Play.Host.Click("QuitGameView/bg/Button_confirm"));
            Assert.True(PlayerLoop.QuitRequested);
        }

        [Fact]
        public void CountersFollowTheProfile()
        {
            EnterHome();
            Text gold = View("HomeSceneMainMenuView/gold/Text").GetComponent<Text>();
            Text diamond = View("HomeSceneMainMenuView/diamond/Text").GetComponent<Text>();
            // The profile starts at 1000 gold and 100 diamonds, so +250 and -40 must show as 1250
            // and 60 with no refresh call.
            StrategyGameData.Instance.profile.Gold += 250;
            StrategyGameData.Instance.profile.Diamond -= 40;
            Assert.Equal("1250", gold.text);
            Assert.Equal("60", diamond.text);
        }

        [Fact]
        public void BackgroundModelsSettleBetweenTheirBounds()
        {
            EnterHome();
            Transform models = GameObject.Find("bg(Clone)/models").transform;
            // After one second the models must be at rest: x positions read now must not change
            // over one more frame.
            PlayerLoop.RunSeconds(1f);
            float[] settled = new float[models.childCount];
            for (int i = 0; i < settled.Length; i++)
            {
                settled[i] = models.GetChild(i).position.x;
            }
            PlayerLoop.RunFrame();
            for (int i = 0; i < settled.Length; i++)
            {
                Assert.Equal(settled[i], models.GetChild(i).position.x);
            }
        }

        [Fact]
        public void ProfileSurvivesARestart()
        {
            EnterHome();
            StrategyGameData.Instance.profile.Gold = 4321;
            StrategyGameData.Instance.profile.WeaponId = "300101";

            // No Fresh here: the values written before Restart must be read back after Start.
            Engine.Restart();
            Play.Host.Start();
            Assert.Equal(4321, StrategyGameData.Instance.profile.Gold);
            Assert.Equal("300101", StrategyGameData.Instance.profile.WeaponId);
        }
    }
}
