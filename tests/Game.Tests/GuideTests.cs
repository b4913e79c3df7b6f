/*
 * Checks the guide overlay that points the player at one control and refuses presses elsewhere. A
 * step starts from a win while its key is unset, or from a GUIDE_EVENT_START notification, and
 * waits until its screen is open. Finishing a step saves its id as 1 in PlayerPrefs, so posting it
 * again shows nothing. The tests use the FightTests and HomeTests helpers and read
 * Play.Host.Click's result to tell an allowed press from a refused one.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;

namespace Game.Tests
{
    public class GuideTests
    {
        static Transform Guide
        {
            // Null when no GuideView instance exists, which the tests read as no guide showing.
            get { return GuideView.Instance == null ? null : GuideView.Instance.transform; }
        }

        [Fact]
        public void TheFirstWinPointsAtTheWayOutOnceAndNeverAgain()
        {
            // The guide keys are left unset, so the first win starts step 11006.
            FightTests.EnterFight(guidesDone: false);
            FightTests.WinStage();
            // Settle lets the guide appear before it is checked.
            Play.Host.Settle();
            Transform quit = HomeTests.View("WinView/WinViewBG/ButtonQuit");
            Assert.NotNull(Guide);
            Assert.True(Guide.Find("Hand").gameObject.activeSelf);
            Assert.Equal(quit.position.x, Guide.Find("Hand").position.x, 3);
            // While the guide shows, other buttons refuse presses.
            Assert.False(Play.Host.Click("WinView/WinViewBG/ButtonWatchADs"));

            Assert.True(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));
            Assert.Null(Guide);
            // Pressing the way out ends the guide and saves 11006 as done.
            Assert.Equal(1, PlayerPrefs.GetInt("11006"));

            // Restart keeps the same save folder, so the saved key survives.
            Engine.Restart();
            Play.Host.Start();
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("11006"));
            PlayerLoop.RunFrame();
            // Posting 11006 again shows no guide, since it is saved as done.
            Assert.Null(Guide);
        }

        [Fact]
        public void TheThirdWinLeadsFromTheRewardToTheWayOutWhichBringsThePauseButton()
        {
            FightTests.EnterFight(guidesDone: false);
            // Stage 1003 is the third win, which starts step 17006.
            FightTests.StartStage("1003");
            FightTests.WinStage();
            Play.Host.Settle();
            Assert.Equal("17006", GuideView.Instance.guideData.ID);
            Assert.False(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));

            // A tap on the overlay moves from 17006 to 17001, which allows the way out.
            Assert.True(Play.Host.Click("GuideView(Clone)/TransparentButton(Clone)"));
            Assert.Equal("17001", GuideView.Instance.guideData.ID);
            Assert.True(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));
            Assert.Null(Guide);

            FightTests.StartStage("1001");
            // After that guide the fight's pause button is shown.
            Assert.True(HomeTests.View("FightView/Button_stop").gameObject.activeSelf);
        }

        [Fact]
        public void AStepWaitsForItsScreenAndATapOnTheTowerOpensTheDefenceTab()
        {
            HomeTests.EnterHome();
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("20002"));
            Play.Host.Settle();
            // Step 20002 waits while its screen is not open.
            Assert.Null(Guide);

            // Opening that screen lets the waiting step show.
            ContextManager.Instance.Push(new TheBasicInformationContext());
            Play.Host.Settle();
            Assert.Equal("20002", GuideView.Instance.guideData.ID);
            Assert.True(Play.Host.Click("GuideView(Clone)/TransparentButton(Clone)"));
            Assert.Null(Guide);
            Assert.Equal(1, PlayerPrefs.GetInt("firstGuide"));
            // Tapping the tower ends the step and saves both firstGuide and 20002 as done.
            Assert.Equal(1, PlayerPrefs.GetInt("20002"));
        }

        [Fact]
        public void AnImageStepKeepsTheCanvasAndRaycasterItsTargetAlreadyHad()
        {
            HomeTests.EnterHome();
            ContextManager.Instance.Push(new TheBasicInformationContext());
            Play.Host.Settle();
            GameObject target = HomeTests.View("TheBasicInformationView/box_down/mainDefense/ImgDefense").gameObject;
            // The target gets its own canvas at order 7 and a raycaster before the step.
            Canvas canvas = target.AddComponent<Canvas>();
            canvas.sortingLayerName = "Default";
            canvas.sortingOrder = 7;
            GraphicRaycaster raycaster = target.AddComponent<GraphicRaycaster>();
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("20002"));
            Play.Host.Settle();
            // While the step shows, its target is drawn at order 101.
            Assert.Equal(101, canvas.sortingOrder);

            Assert.True(Play.Host.Click("GuideView(Clone)/TransparentButton(Clone)"));
            Assert.Null(Guide);
            // Both components still exist after the step, back at order 7 on the Default layer
            // with no override.
            Assert.True(canvas);
            Assert.True(raycaster);
            Assert.Equal(7, canvas.sortingOrder);
            Assert.Equal("Default", canvas.sortingLayerName);
            Assert.False(canvas.overrideSorting);
        }

        [Fact]
        public void ConfirmOnTheEndlessAccountsTipOpensOnlyTheStats()
        {
            HomeTests.EnterHome();
            Assert.True(Play.Host.Click("HomeSceneMainMenuView/play"));
            Assert.True(Play.Host.Click("ChooseView/ButtonPanel/ButtonEndless"));
            FightTests.QuietField();
            // The tip is pushed directly in Endless mode with the spawner stopped.
            ContextManager.Instance.Push(new CommonTipContext("14", false, true));
            Play.Host.Settle();
            Assert.True(Play.Host.Click("CommonTipView/bg/Button_confirm"));
            Assert.Equal("StatsView", ContextManager.Instance.PeekStackTopView());
            // Confirm opens only the stats screen; no activity confirm view appears.
            Assert.Null(HomeTests.View("AcitivityConfirmView"));
        }

        [Fact]
        public void AResumedDialogShowsItsOwnTextAndCallbacks()
        {
            HomeTests.EnterHome();
            string answer = null;
            // The first dialog's callbacks set answer, so which callback runs can be checked.
            ContextManager.Instance.Push(new UiCommonViewContext("12", () => answer = "first", () => answer = "first closed", UiLayoutType.normal_twoBtn));
            Play.Host.Settle();
            ContextManager.Instance.Push(new SettingContext());
            Play.Host.Settle();
            // The second dialog's cancel pops it, uncovering the settings screen.
            ContextManager.Instance.Push(new UiCommonViewContext("11", () => answer = "second", () => ContextManager.Instance.Pop(), UiLayoutType.normal_twoBtn));
            Play.Host.Settle();
            Assert.True(Play.Host.Click("UiCommonView/background/cancel"));
            // Closing settings uncovers the first dialog again.
            Assert.True(Play.Host.Click("Setting/box_2/Button_close"));

            Assert.Equal("UiCommonView", ContextManager.Instance.PeekStackTopView());
            // The resumed dialog shows its own text, not the second dialog's.
            Assert.Equal("确定兑换吗？", HomeTests.View("UiCommonView/background/describe").GetComponent<Text>().text);
            // Confirm runs the first dialog's callback, not the second's.
            Assert.True(Play.Host.Click("UiCommonView/background/confirm"));
            Assert.Equal("first", answer);
        }
    }
}
