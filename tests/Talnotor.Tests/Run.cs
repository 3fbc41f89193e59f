using System;
using System.Collections;
using System.Collections.Generic;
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
        static List<(FieldInfo, object)> statics;
        static readonly string data = Path.Combine(Here(), "Data");

        public static string Begin(string storedUser = null)
        {
            // Begin resets the game's statics to the values they had before the first run, so
            // every test starts as a new process would.
            Engine.PrefsFile = null;
            // A new process starts with the game's static state fresh, so does each run here: the statics are set
            // back to the values they had before the first run.
            if (statics == null)
            {
                statics = new List<(FieldInfo, object)>();
                foreach (Type type in typeof(GameSparksManager).Assembly.GetTypes())
                {
                    // Open generic types have no static fields to read, and their class
                    // constructor cannot be run.
                    if (type.IsGenericTypeDefinition)
                        continue;
                    // The type initializers run before the snapshot, so it holds initialised
                    // values, not defaults.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsLiteral && !field.IsInitOnly)
                            statics.Add((field, field.GetValue(null)));
                }
            }
            foreach ((FieldInfo field, object value) in statics)
                field.SetValue(null, value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType(), value) : value);
            Action serverSetup = Game.BeforeStart;
            // The server set-up runs before the game starts. Data/ is used, and a stored session
            // is put in place for a returning player.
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
                // Restored even when Begin throws, so the next run does not wrap this wrapper
                // again.
                Game.BeforeStart = serverSetup;
            }
            return Game.Execute("screen");
        }

        // A returning player: the stored session resumes into the world.
        public static string World()
        {
            Begin("player-1");
            // Eight seconds let the resumed session reach the world.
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
