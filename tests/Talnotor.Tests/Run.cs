using System;
using System.IO;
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
