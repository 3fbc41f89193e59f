// Stand-in for Unity's Debug, Application and PlayerPrefs: logging to standard error, a simulated device, preferences in memory and in the host's file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message) { Console.Error.WriteLine(level + (message ?? "Null")); }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static bool quit, reachable = true;

        /// <summary>
        /// Version, mobile platform and editor are fixed values in this stub; Unity reports the
        /// project's version and the platform that is actually running.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static NetworkReachability internetReachability
        {
            get { return reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// Only sets the flag the host reads as QuitRequested, so the program keeps running, unlike
        /// Unity, which closes the player.
        /// </summary>
        public static void Quit() { quit = true; }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store = new Store();
        static string file;

        internal static string File
        {
            get { return file; }
            set
            {
                file = value;
                Load();
            }
        }

        internal static void Load()
        {
            store = new Store();
            if (file != null && System.IO.File.Exists(file))
            {
                try
                {
                    store = JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(file), options) ?? new Store();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: can't read " + file + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// Each change rewrites the whole file through Save, where Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Put<T>(Dictionary<string, T> target, string key, T value)
        {
            DeleteKey(key);
            target[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { return store.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return store.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Put(store.ints, key, value); }
        public static void SetFloat(string key, float value) { Put(store.floats, key, value); }
        public static void SetString(string key, string value) { Put(store.strings, key, value); }

        public static void DeleteKey(string key)
        {
            if (store.ints.Remove(key) | store.floats.Remove(key) | store.strings.Remove(key))
                Save();
        }

        public static void Save()
        {
            if (file == null)
                return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(file, JsonSerializer.Serialize(store, options));
        }
    }
}
