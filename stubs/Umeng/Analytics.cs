// Stand-in of the Umeng analytics plug-in: Analytics (start, log switch) and GA (level events). Nothing is sent
// anywhere: each report is kept in Analytics.Reported and logged, one line.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        private static readonly List<string> reported = new List<string>();

        static Analytics()
        {
            PlayerLoop.OnReset += reported.Clear;
        }

        /// <summary>Every report since the engine's last reset, e.g. "StartLevel(level 1)".</summary>
        public static IReadOnlyList<string> Reported
        {
            get { return reported; }
        }

        protected static void Report(string line)
        {
            reported.Add(line);
            Debug.Log("[umeng] " + line);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Report("StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
        }

        public static void SetLogEnabled(bool value)
        {
            Report("SetLogEnabled(" + (value ? "true" : "false") + ")");
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Report("StartLevel(" + level + ")");
        }

        public static void FinishLevel(string level)
        {
            Report("FinishLevel(" + level + ")");
        }
    }
}
