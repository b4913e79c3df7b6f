// Stand-in of the phone that runs the game: records each call the game makes into its Java side, and sends the
// Java side's answers back to the game on the next frame, by name, as UnityPlayer.UnitySendMessage does there.
// This phone has no ad to show and makes no payment: every answer it sends is a failure.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Phone
{
    public static class Device
    {
        private sealed class PendingAnswer
        {
            public readonly string objectName;
            public readonly string method;
            public readonly string answer;
            public readonly int frame;

            public PendingAnswer(string objectName, string method, string answer, int frame)
            {
                this.objectName = objectName;
                this.method = method;
                this.answer = answer;
                this.frame = frame;
            }
        }

        private static readonly List<string> calls = new List<string>();
        private static readonly List<PendingAnswer> pending = new List<PendingAnswer>();

        static Device()
        {
            PlayerLoop.OnUpdate += Deliver;
            PlayerLoop.OnReset += Clear;
        }

        /// <summary>Every call the game made into the Java side since the engine's last reset, e.g. "edu.Ka.showKds(banner, 2)".</summary>
        public static IReadOnlyList<string> Calls
        {
            get { return calls; }
        }

        /// <summary>A call of a Java method: recorded and logged, one line.</summary>
        internal static void Called(string javaClass, string method, params object[] args)
        {
            string[] shown = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                shown[i] = Show(args[i]);
            }
            Record(javaClass + "." + method + "(" + string.Join(", ", shown) + ")");
        }

        /// <summary>A read of a static Java field: recorded and logged, one line.</summary>
        internal static void Read(string javaClass, string field)
        {
            Record(javaClass + "." + field);
        }

        /// <summary>The Java side answers the game: method(answer) on the object of that name, at the next frame.</summary>
        internal static void SendBack(string objectName, string method, string answer)
        {
            pending.Add(new PendingAnswer(objectName, method, answer, Time.frameCount));
        }

        /// <summary>Sends back the answer to a callback given as "objectName,method,payload" (the payload is not sent on a failure).</summary>
        internal static void SendBack(string callback, string answer)
        {
            string[] parts = callback.Split(new[] { ',' }, 3);
            if (parts.Length < 2)
            {
                Debug.Log("[phone] callback '" + callback + "' names no object and method");
                return;
            }
            SendBack(parts[0], parts[1], answer);
        }

        private static void Record(string line)
        {
            calls.Add(line);
            Debug.Log("[phone] " + line);
        }

        private static string Show(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            string text = arg is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : arg.ToString();
            return text.Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static void Deliver()
        {
            if (pending.Count == 0)
            {
                return;
            }
            foreach (PendingAnswer a in pending.ToArray())
            {
                if (a.frame >= Time.frameCount)
                {
                    continue;
                }
                pending.Remove(a);
                string line = a.objectName + "." + a.method + "(" + a.answer + ")";
                GameObject target = GameObject.Find(a.objectName);
                if (target == null)
                {
                    Debug.Log("[phone] -> " + line + ": no active object named " + a.objectName);
                    continue;
                }
                Debug.Log("[phone] -> " + line);
                target.SendMessage(a.method, a.answer);
            }
        }

        private static void Clear()
        {
            calls.Clear();
            pending.Clear();
        }
    }
}
