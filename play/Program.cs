/*
 * Runs the game as a console loop. The prefs file comes from TALNOTOR_PREFS or defaults to a temp
 * path. The first screen is printed, then each non-blank line is executed and its result printed,
 * until input ends, "quit" is typed or the engine asks to quit.
 */
using System;
using System.IO;
using UnityHost;

namespace Talnotor.Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefs = Environment.GetEnvironmentVariable("TALNOTOR_PREFS");
            Engine.PrefsFile = string.IsNullOrEmpty(prefs) ? Path.Combine(Path.GetTempPath(), "talnotor", "playerprefs.json") : prefs;
            Game.Begin();
            Console.WriteLine(Game.Execute("screen"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // "quit" is caught here in any case, so it never reaches Execute.
                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine(Game.Execute(line));
                if (Engine.QuitRequested)
                    break;
            }
        }
    }
}
