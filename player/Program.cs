using System;
using UnityEngine;

namespace EllaLor
{
    // The start: registers the scenes the game loads, loads the first one and reads the typed console between frames.
    public static class Program
    {
        public static void RegisterScenes()
        {
            Engine.RegisterScene("Main", MainScene.Build);
            Engine.RegisterScene("Lobby", LobbyScene.Build);
            Engine.RegisterScene("Play", PlayScene.Build);
        }

        public static void Main(string[] args)
        {
            RegisterScenes();
            Engine.LoadScene("Main");
            Engine.Run(TypedConsole.settleSeconds);
            TypedConsole.Show();
            string line;
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                if (!TypedConsole.Execute(line))
                {
                    break;
                }
            }
        }
    }
}
