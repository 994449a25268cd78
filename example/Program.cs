// The start: plays Unity's part and no more. It registers the game's three scenes, starts scene 0, runs the
// frame loop and is the device: it reads the player's commands from the console and prints the screen as text.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Alrenix.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string saves = Environment.GetEnvironmentVariable("ALRENIX_SAVES");
            if (string.IsNullOrEmpty(saves)) saves = Path.Combine(Environment.CurrentDirectory, "saves");
            EngineHost.PersistentDataPath = Path.GetFullPath(saves);
            EngineHost.LogToConsole = Environment.GetEnvironmentVariable("ALRENIX_LOG") == "1";

            Scenes.Register();
            EngineHost.Start(0);
            EngineHost.RunSeconds(1f);
            Console.WriteLine("Alrenix baseball started (saves in " + EngineHost.PersistentDataPath + "). Type 'screen' to look, 'quit' to leave.");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!Device.Execute(line)) break;
            }
            EngineHost.Quit();
            Console.WriteLine("bye");
            return 0;
        }
    }
}
