/*
 * Checks two SDK bridges: the WeChat pay component reports a purchase only once its recall says
 * paid, and the analytics sample reports a level start for its pressed button.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZendaRa;

namespace Game.Tests
{
    public class SdkTests
    {
        [Fact]
        public void WeChatPayCreditsNothingUntilTheSdkAnswersPaid()
        {
            HomeTests.EnterHome();
            WXPayInterface pay = new GameObject("WXPay").AddComponent<WXPayInterface>();
            // One frame lets the new component start before PayFunction runs.
            PlayerLoop.RunFrame();
            List<string> paid = new List<string>();
            pay.PayFunction("9999", 6f, (id, ok) => paid.Add(id));
            PlayerLoop.RunSeconds(0.5f);
            Assert.Empty(paid);

            // A recall of 0 hands order id 9999 back to the callback.
            pay.RecallFunction("0");
            Assert.Equal(new[] { "9999" }, paid);
        }

        [Fact]
        public void AnalyticsSampleReportsTheLevelWhoseButtonIsPressed()
        {
            Engine.Fresh();
            new GameObject("Example").AddComponent<Example>();
            PlayerLoop.RunFrame();
            // GUI rectangles count from the top: (150, 100, 500, 100) holds screen point (400, 768 - 150).
            Input.Click(new Vector2(400f, 618f));
            PlayerLoop.RunFrame();
            Assert.Contains(Umeng.Analytics.Reported, r => r.Contains("StartLevel"));
            Assert.DoesNotContain(Umeng.Analytics.Reported, r => r.Contains("FinishLevel"));
        }
    }
}
