/*
 * Drives the game from text commands. Begin resets the engine, registers the scenes, runs the
 * BeforeStart hook and loads "FirstInitScene". Execute then splits each command line, hands it to
 * Ui, Engine or Server, runs the engine for half a second and returns the screen text, with a note
 * on its own line above when there is one. The static constructor finds the server data directory
 * once. It binds both BeforeStart and Push to that directory, so every later Begin resets the
 * server to the same data.
 */
using System;
using System.Globalization;
using System.IO;
using GameSparksHost;
using UnityEngine;
using UnityHost;

namespace Talnotor.Play
{
    public class Game
    {
        /// <summary>
        /// Execute returns this text for an unknown command. It also returns it when a known
        /// command fails its guard, such as a wrong word count, an unparsable number, or "gps ON"
        /// in capitals.
        /// </summary>
        public const string Usage = "commands: screen | click PATH | hold PATH | type PATH TEXT | wait SECONDS | gps LAT LON | gps on|off | net on|off | drag DX DY | pinch SPREAD TWIST | push FILE | open SCREEN | quit";

        // Set by the GameSparks server stand-in's setup: runs after Compose, before the first scene loads.
        public static Action BeforeStart;

        // Set by the GameSparks server stand-in: delivers a server message read from FILE, returns a note for the user.
        public static Func<string, string> Push;

        static Game()
        {
            // The working directory is searched first and the application base directory second.
            // If neither has an ancestor holding stubs/server, data stays null.
            string data = ServerData(Environment.CurrentDirectory) ?? ServerData(AppContext.BaseDirectory);
            BeforeStart = () =>
            {
                Server.Reset();
                Server.UseDirectory(data);
            };
            Push = file =>
            {
                // With no data directory, the file is taken relative to the working directory.
                string path = Path.Combine(data ?? "", file);
                try
                {
                    // An existing path or one ending in ".json" is read as given; otherwise
                    // ".json" is appended. For example, "push welcome" reads data/welcome.json
                    // unless a file named "welcome" exists. A read or push exception becomes the
                    // returned note.
                    return Server.Push(File.ReadAllText(File.Exists(path) || path.EndsWith(".json") ? path : path + ".json"));
                }
                catch (Exception e)
                {
                    return "push failed: " + e.Message;
                }
            };
        }

        /// <summary>
        /// Walks from start up through each parent to the root and returns the first stubs/server
        /// directory found, or null.
        /// </summary>
        static string ServerData(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "server")))
                    return Path.Combine(dir.FullName, "stubs", "server");
            }
            return null;
        }

        // Set with the screens: ScreensManager.ShowScreen of the EScreenType named SCREEN, returns a note for the user.
        public static Func<string, string> Open;

        public static void Compose()
        {
            Scenes.Register();
        }

        /// <summary>
        /// Compose runs only after the reset, and BeforeStart only after Compose, so the first
        /// scene starts with fresh engine state and a reset server.
        /// </summary>
        public static void Begin()
        {
            Engine.Reset();
            Compose();
            BeforeStart?.Invoke();
            Engine.Start("FirstInitScene");
        }

        /// <summary>
        /// Half the screen size in floats, so an odd width such as 1081 gives 540.5.
        /// </summary>
        static Vector2 Centre { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

        public static string Execute(string line)
        {
            // At most three words: the third keeps the rest of the line, spaces included, so "type
            // PATH TEXT" may have spaces in TEXT but not in PATH. A null line yields command ""
            // and so the usage text.
            string[] words = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            string note = null;
            switch (command)
            {
                // Does nothing itself; it only falls through to the shared run and screen read
                // below.
                case "screen":
                    break;
                case "click" when words.Length >= 2:
                    // A path may hold spaces, as the names that the game gives ("Cell 0") do.
                    string path = line.Trim().Substring(5).Trim();
                    // A null note means success, so only the screen is returned.
                    note = Ui.Click(path) ? null : "nothing to click at " + path;
                    break;
                case "hold" when words.Length >= 2:
                    // Substring(4) drops "hold", as with click.
                    string pressed = line.Trim().Substring(4).Trim();
                    note = Ui.Hold(pressed, 1f) ? null : "nothing to press at " + pressed;
                    break;
                case "type" when words.Length >= 2:
                    // The text is optional; "type PATH" types an empty string.
                    note = Ui.Type(words[1], words.Length == 3 ? words[2] : "") ? null : "no input field at " + words[1];
                    break;
                // The invariant culture makes "0.5" parse the same in every locale. The shared
                // Run(0.5f) below adds to this, so "wait 2" runs 2.5 seconds in all.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Engine.Run(seconds);
                    break;
                case "gps" when words.Length == 2 && (words[1] == "on" || words[1] == "off"):
                    Engine.LocationEnabled = words[1] == "on";
                    break;
                // The device's network: off, the engine reports no internet and the SDK loses the server.
                case "net" when words.Length == 2 && (words[1] == "on" || words[1] == "off"):
                    Engine.InternetReachable = words[1] == "on";
                    Server.SetAvailable(words[1] == "on");
                    break;
                // Told apart from the on/off case by word count: three words here, latitude first.
                case "gps" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float lat)
                        && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float lon):
                    Engine.SetLocation(lat, lon);
                    break;
                // One finger at the screen centre moved by DX,DY pixels in one frame.
                case "drag" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
                    Engine.Touch((Centre, Centre + new Vector2(dx, dy)));
                    break;
                // Two fingers 200 pixels apart across the centre: their distance grows by SPREAD pixels, their angle turns by TWIST degrees.
                case "pinch" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float spread)
                        && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float twist):
                    var turned = new Vector2(Mathf.Cos(twist * Mathf.Deg2Rad), Mathf.Sin(twist * Mathf.Deg2Rad)) * (100f + spread / 2);
                    Engine.Touch((Centre - new Vector2(100f, 0), Centre - turned), (Centre + new Vector2(100f, 0), Centre + turned));
                    break;
                case "push" when words.Length >= 2:
                    // The file name is the rest of the line after "push", so it may hold spaces.
                    note = Push == null ? "push is not available" : Push(line.Trim().Substring(4).Trim());
                    break;
                case "open" when words.Length == 2:
                    note = Open == null ? "open is not available" : Open(words[1]);
                    break;
                case "quit":
                    // Returns at once: no engine run and no screen read.
                    return "";
                default:
                    // Unknown or malformed commands do not advance the engine.
                    return Usage;
            }
            // Every handled command gets the same half second, so the returned screen shows the
            // action's effect.
            Engine.Run(0.5f);
            string screen = Ui.Screen();
            return string.IsNullOrEmpty(note) ? screen : note + Environment.NewLine + screen;
        }
    }
}
