/*
 * Boots the game through the test host and checks what the start leaves behind: loaded data, the
 * home scene, the clock, the managers on the framework object and the frame rate. Every test
 * begins with Engine.Fresh. The persistence tests save PlayerPrefs, call Engine.Restart and boot a
 * second time. The time-server theory points TIME_SERVER_URL at a local HttpListener that answers
 * one request with the row's status and body.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using ZendaRa;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootLoadsDataSetsClockAddsManagersAndEntersHome()
        {
            Engine.Fresh();
            Assert.Equal(LoadEvenetType.SUCCESS, Play.Host.Start());
            Assert.NotNull(ZendaRaData.Instance);
            Assert.Equal("HomeScene", PlayerLoop.ActiveScene);
            // Seconds since TimeManager.TimeZeroPoint by the machine's clock. The ±60 window on
            // the next line leaves room for the time between the boot setting the clock and this
            // reading.
            int now = Convert.ToInt32((DateTime.Now - TimeManager.TimeZeroPoint).TotalSeconds);
            Assert.InRange(TimeManager.Instance.TimeStamp, now - 60, now + 60);
            GameObject framework = ZendaRaFramework.Instance.gameObject;
            Assert.True(framework);
            Assert.NotNull(framework.GetComponent<AudioManager>());
            Assert.NotNull(framework.GetComponent<ClaimTimerHelper>());
            Assert.NotNull(framework.GetComponent<SMSceneManager>());
            Assert.NotNull(framework.GetComponent<GuideManager>());
            Assert.Equal(45, Application.targetFrameRate);
        }

        [Fact]
        public void DailyClaimIsReadyOncePerDayCountsConsecutiveDaysAndResetsAfterAMissedDay()
        {
            Engine.Fresh();
            Play.Host.Start();
            TimeManager clock = TimeManager.Instance;
            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            Assert.True(timer.IsReady);
            // Before any claim the consecutive count is -1. The first claim makes it 0, and a
            // second claim on the same day leaves it at 0.
            Assert.Equal(-1, timer.ContinuePeriods);

            timer.Claim();
            Assert.False(timer.IsReady);
            Assert.Equal(0, timer.ContinuePeriods);
            timer.Claim();
            Assert.Equal(0, timer.ContinuePeriods);

            // 86400 seconds is one day. Moving the clock by exactly that makes the timer ready
            // again, and the next claim counts 1.
            clock.TimeStamp += 86400;
            Assert.True(timer.IsReady);
            timer.Claim();
            Assert.Equal(1, timer.ContinuePeriods);

            // Moving two more days leaves a whole day without a claim. After Refresh the count
            // falls back to -1 and the timer is ready.
            clock.TimeStamp += 2 * 86400;
            timer.Refresh();
            Assert.Equal(-1, timer.ContinuePeriods);
            Assert.True(timer.IsReady);
        }

        [Fact]
        public void ClaimSurvivesARestartOfTheGame()
        {
            Engine.Fresh();
            Play.Host.Start();
            ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift).Claim();
            // The claim is saved before Restart, and the second boot is expected to find it there:
            // the timer is not ready and the count is still 0.
            PlayerPrefs.Save();

            Engine.Restart();
            Play.Host.Start();
            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            Assert.False(timer.IsReady);
            Assert.Equal(0, timer.ContinuePeriods);
        }

        [Fact]
        public void NotificationSwitchSurvivesARestartOfTheGame()
        {
            Engine.Fresh();
            Play.Host.Start();
            ZendaRaFramework.Instance.NotificationSwitch = true;
            PlayerPrefs.Save();

            Engine.Restart();
            Play.Host.Start();
            Assert.True(ZendaRaFramework.Instance.NotificationSwitch);
        }

        [Theory]
        [InlineData(200, "{\"status\":true,\"time\":1500000000}", LoadEvenetType.SUCCESS)]
        [InlineData(500, "", LoadEvenetType.SERVER_ERROR)]
        public void ServerTimeSetsTheClockOrStopsTheBootOnAnError(int status, string body, LoadEvenetType expected)
        {
            Engine.Fresh();
            using (HttpListener server = new HttpListener())
            {
                // Next(20000) gives 0 to 19999, so the port falls between 20000 and 39999.
                int port = 20000 + new System.Random().Next(20000);
                string url = "http://127.0.0.1:" + port + "/timestamp/";
                server.Prefixes.Add(url);
                server.Start();
                Thread answer = new Thread(() =>
                {
                    // GetContext blocks until the first request arrives, so this thread answers
                    // exactly one request.
                    HttpListenerContext ctx = server.GetContext();
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.StatusCode = status;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                });
                answer.Start();
                Environment.SetEnvironmentVariable("TIME_SERVER_URL", url);

                Assert.Equal(expected, Play.Host.Start());
                // The thread is joined before the using block disposes the listener, so the
                // response has been closed by then.
                answer.Join();
            }
            if (expected == LoadEvenetType.SUCCESS)
            {
                // The 200 row's body carries 1500000000. The 100-second window allows for the
                // clock moving on during the boot.
                Assert.InRange(TimeManager.Instance.TimeStamp, 1500000000, 1500000100);
                Assert.Equal("HomeScene", PlayerLoop.ActiveScene);
            }
            else
            {
                // With a 500 the test expects no AudioManager and the scene still on Boot.
                Assert.Null(AudioManager.Instance);
                Assert.Equal("Boot", PlayerLoop.ActiveScene);
            }
        }
    }
}
