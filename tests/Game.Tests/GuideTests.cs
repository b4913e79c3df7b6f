using UnityEngine;
using Xunit;
using ZendaRa;

namespace Game.Tests
{
    public class GuideTests
    {
        static Transform Guide
        {
            get { return GuideView_.Instance == null ? null : GuideView_.Instance.transform; }
        }

        [Fact]
        public void TheFirstWinPointsAtTheWayOutOnceAndNeverAgain()
        {
            FightTests.EnterFight(guidesDone: false);
            FightTests.WinStage();
            Play.Host.Settle();
            Transform quit = HomeTests.View("WinView/WinViewBG/ButtonQuit");
            Assert.NotNull(Guide);
            Assert.True(Guide.Find("Hand").gameObject.activeSelf);
            Assert.Equal(quit.position.x, Guide.Find("Hand").position.x, 3);
            Assert.False(Play.Host.Click("WinView/WinViewBG/ButtonWatchADs"));

            Assert.True(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));
            Assert.Null(Guide);
            Assert.Equal(1, PlayerPrefs.GetInt("11006"));

            Engine.Restart();
            Play.Host.Start();
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("11006"));
            PlayerLoop.RunFrame();
            Assert.Null(Guide);
        }

        [Fact]
        public void TheThirdWinLeadsFromTheRewardToTheWayOutWhichBringsThePauseButton()
        {
            FightTests.EnterFight(guidesDone: false);
            FightTests.StartStage("1003");
            FightTests.WinStage();
            Play.Host.Settle();
            Assert.Equal("17006", GuideView_.Instance.guideData.ID);
            Assert.False(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));

            Assert.True(Play.Host.Click("GuideView(Clone)/TransparentButton(Clone)"));
            Assert.Equal("17001", GuideView_.Instance.guideData.ID);
            Assert.True(Play.Host.Click("WinView/WinViewBG/ButtonQuit"));
            Assert.Null(Guide);

            FightTests.StartStage("1001");
            Assert.True(HomeTests.View("FightView/Button_stop").gameObject.activeSelf);
        }

        [Fact]
        public void AStepWaitsForItsScreenAndATapOnTheTowerOpensTheDefenceTab()
        {
            HomeTests.EnterHome();
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("20002"));
            Play.Host.Settle();
            Assert.Null(Guide);

            ContextManager.Instance.Push(new TheBasicInformationContext());
            Play.Host.Settle();
            Assert.Equal("20002", GuideView_.Instance.guideData.ID);
            Assert.True(Play.Host.Click("GuideView(Clone)/TransparentButton(Clone)"));
            Assert.Null(Guide);
            Assert.Equal(1, PlayerPrefs.GetInt("firstGuide"));
            Assert.Equal(1, PlayerPrefs.GetInt("20002"));
        }
    }
}
