// dotnet run --project play: boots the game, then takes one command a line from standard input.
using System;
using UnityEngine;

namespace Play
{
    public static class Program
    {
        public static void Main()
        {
            PlayerLoop.Reset();
            Host.Start();
            Host.Settle();
            string line;
            while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Host.Command(line))
                {
                    break;
                }
            }
            PlayerPrefs.Save();
        }
    }
}
