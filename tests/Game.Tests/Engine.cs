// A fresh engine for each test: its own GAME_DATA folder, no objects, and the game's statics as at start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Engine
    {
        static readonly Assembly game = typeof(ZendaRa.ZendaRaFramework).Assembly;

        /// <summary>A new engine and save folder; the host's scenes registered.</summary>
        public static string Fresh()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA", dir);
            Environment.SetEnvironmentVariable("TIME_SERVER_URL", null);
            Restart();
            return dir;
        }

        /// <summary>The game started again on the same save folder.</summary>
        public static void Restart()
        {
            Debug.echo = Environment.GetEnvironmentVariable("GAME_LOG") != null;
            PlayerLoop.Reset();
            ResetStatics();
            Play.Scenes.Register();
        }

        static Dictionary<FieldInfo, object> initial;

        /// <summary>Every static field of the game back to its value before the first test ran; collections as they held then.</summary>
        static void ResetStatics()
        {
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (Type t in game.GetTypes())
                {
                    if (t.IsGenericTypeDefinition)
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            initial[f] = Copy(f.GetValue(null));
                        }
                    }
                    if (!t.IsAbstract && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        initial[typeof(ZendaRa.Singleton<>).MakeGenericType(t).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)] = null;
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> pair in initial)
            {
                pair.Key.SetValue(null, Copy(pair.Value));
            }
        }

        /// <summary>A collection copied with what it held, so that each test starts from the same contents.</summary>
        static object Copy(object value)
        {
            return value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType(), value) : value;
        }
    }
}
