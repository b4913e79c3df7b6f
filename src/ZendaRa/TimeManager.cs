/*
 * Keeps a timestamp in seconds that advances with real time, and pauses the game by setting
 * Time.timeScale to zero. Instance is set in Awake, so it is null until this component has awoken.
 */
using System;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 游戏时钟：启动时装载的时间戳（秒），之后随游戏时间走
    /// </summary>
    public class TimeManager : MonoBehaviour
    {
        public static TimeManager Instance;
        public static DateTime TimeZeroPoint = new DateTime(1970, 1, 1);

        private int timeStamp;
        private float stampSetAt;
        private float timeScaleBeforePause = 1f;

        //一帧的游戏时间
        public static float FrameTime
        {
            get { return Time.deltaTime; }
        }

        private void Awake()
        {
            Instance = this;
        }

        public int TimeStamp
        {
            get
            {
                // Counts real time since startup, so a pause does not stop it. Set to 1000 at 5.0
                // s and read at 7.9 s, it gives 1002.
                return timeStamp + (int)(Time.realtimeSinceStartup - stampSetAt);
            }
            set
            {
                timeStamp = value;
                stampSetAt = Time.realtimeSinceStartup;
            }
        }

        public void Pause(bool pauseAudio)
        {
            // When the game is already paused, the earlier scale is kept, so a second Pause cannot
            // make UnPause restore 0.
            if (Time.timeScale > 0)
            {
                timeScaleBeforePause = Time.timeScale;
            }
            Time.timeScale = 0;
            if (pauseAudio)
            {
                AudioListener.pause = true;
            }
        }

        public void UnPause(bool unPauseAudio)
        {
            Time.timeScale = timeScaleBeforePause;
            if (unPauseAudio)
            {
                AudioListener.pause = false;
            }
        }
    }
}
