using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameSparksHost;
using Talnotor.Play;
using UnityHost;

namespace Talnotor.Tests
{
    // Starts the game as play/ does, with the server stand-in answering from the tests' own data (Data/),
    // which a test may override with Server.Answer.
    public static class Run
    {
        static readonly string data = Path.Combine(Here(), "Data");

        public static string Begin(string storedUser = null)
        {
            Engine.PrefsFile = null;
            // A new process starts with no handlers on the game's static events, so does each run here:
            // the objects of the last run that subscribed are gone without having unsubscribed.
            foreach (Type type in typeof(GameSparksManager).Assembly.GetTypes())
                foreach (EventInfo e in type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    type.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
            Action serverSetup = Game.BeforeStart;
            Game.BeforeStart = () =>
            {
                serverSetup();
                Server.UseDirectory(data);
                if (storedUser != null)
                    Server.StoreSession(storedUser, "token-" + storedUser);
            };
            try
            {
                Game.Begin();
            }
            finally
            {
                Game.BeforeStart = serverSetup;
            }
            return Game.Execute("screen");
        }

        // A returning player: the stored session resumes into the world.
        public static string World()
        {
            Begin("player-1");
            return Game.Execute("wait 8");
        }

        public static string Do(string command)
        {
            return Game.Execute(command);
        }

        static string Here([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }
    }
}
