// The host's start: the boot scene, the framework's load, then the home scene, as the player's first scene would.
using System;
using UnityEngine;
using ZendaRa;

namespace Play
{
    public static class Host
    {
        /// <summary>Boots the game on a fresh engine; the framework's answer, or null if it never came.</summary>
        public static LoadEvenetType? Start()
        {
            Scenes.Register();
            PlayerLoop.LoadSceneNow(Scenes.Boot);
            LoadEvenetType? result = null;
            ZendaRaFramework.Instance.loadEvent += type => result = type;
            PlayerLoop.RunUntil(() => result != null, 30f);
            if (result == LoadEvenetType.SUCCESS)
            {
                SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
                PlayerLoop.RunFrame();
            }
            else
            {
                Debug.LogError("boot failed: " + (result?.ToString() ?? "no answer"));
            }
            return result;
        }

        /// <summary>Runs one command as typed; false once the game is to end.</summary>
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "prefs":
                    foreach (var pair in PlayerPrefs.All)
                    {
                        Console.WriteLine(pair.Key + " = " + pair.Value);
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return !PlayerLoop.QuitRequested;
        }
    }
}
