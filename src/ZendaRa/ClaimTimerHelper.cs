/*
 * Divides TimeManager.TimeStamp into fixed periods and allows one claim per period while counting
 * a streak; both numbers persist in PlayerPrefs under keys built from the timer type.
 * ClaimTimerHelper loads every timer in ZendaRaData's array on Awake, so IsReady and Claim reflect
 * saved state only after that. Refresh drops the streak when a whole period was skipped, and Claim
 * calls it first so a broken streak is not extended.
 */
using System;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 领取计时器：每个周期（默认一天）可领取一次，记录连续领取的周期数，状态存在PlayerPrefs
    /// </summary>
    [Serializable]
    public class ClaimTimerObject
    {
        public ClaimTimerType timerType;
        public int periodSeconds = 86400;

        //上次领取的周期序号，-1为从未领取
        private int lastClaimPeriod = -1;
        //连续领取的周期数减一，-1为没有连续领取
        private int continuePeriods = -1;

        private string Key
        {
            get { return "claimtimer_" + timerType; }
        }

        private int CurrentPeriod
        {
            // Example: with periodSeconds 86400 and a timestamp of 172800 the period is 2; integer
            // division puts every second of one day in the same period.
            get { return TimeManager.Instance.TimeStamp / periodSeconds; }
        }

        public int ContinuePeriods
        {
            get { return continuePeriods; }
        }

        public bool IsReady
        {
            // With lastClaimPeriod at -1, period 0 or any later period counts as ready.
            get { return CurrentPeriod > lastClaimPeriod; }
        }

        public void Load()
        {
            lastClaimPeriod = PlayerPrefs.GetInt(Key + "_last", -1);
            continuePeriods = PlayerPrefs.GetInt(Key + "_continue", -1);
            Refresh();
        }

        /// <summary>
        /// 错过一个周期没有领取，连续数清零
        /// </summary>
        public void Refresh()
        {
            // Example: last claim in period 5 and now period 7 means period 6 was missed, so the
            // streak returns to -1; in period 6 it is kept.
            if (lastClaimPeriod >= 0 && CurrentPeriod > lastClaimPeriod + 1 && continuePeriods != -1)
            {
                continuePeriods = -1;
                Save();
            }
        }

        public void Claim()
        {
            Refresh();
            if (!IsReady)
            {
                return;
            }
            // A first claim turns -1 into 0, so ContinuePeriods is one less than the number of
            // consecutive claims.
            continuePeriods++;
            lastClaimPeriod = CurrentPeriod;
            Save();
        }

        private void Save()
        {
            PlayerPrefs.SetInt(Key + "_last", lastClaimPeriod);
            PlayerPrefs.SetInt(Key + "_continue", continuePeriods);
            PlayerPrefs.Save();
        }
    }

    public class ClaimTimerHelper : MonoBehaviour
    {
        public static ClaimTimerHelper Instance;

        private void Awake()
        {
            Instance = this;
            foreach (ClaimTimerObject timer in ZendaRaData.Instance.claimTimerArray)
            {
                timer.Load();
            }
        }

        public ClaimTimerObject GetClaimTimer(ClaimTimerType type)
        {
            // Returns the first timer of that type, or null when none matches.
            return Array.Find(ZendaRaData.Instance.claimTimerArray, t => t.timerType == type);
        }
    }
}
