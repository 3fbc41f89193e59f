// Host side of the Unity engine stand-in: what Unity's player and inspector did (frames, scenes, devices, building scene objects and prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityHost
{
    public static class Engine
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 6;

        public static float FrameStep { get { return Loop.step; } set { Loop.step = value; } }

        public static event Action OnFrame { add { Loop.OnFrame += value; } remove { Loop.OnFrame -= value; } }

        public static string PrefsFile { get { return PlayerPrefs.File; } set { PlayerPrefs.File = value; } }

        public static bool LocationEnabled { get { return Input.location.enabledByUser; } set { Input.location.enabledByUser = value; } }

        public static bool InternetReachable { get { return Application.reachable; } set { Application.reachable = value; } }

        public static bool QuitRequested { get { return Application.quit; } }

        public static IEnumerable<GameObject> Roots { get { return Loop.SceneObjects().Where(g => g.transform.parent == null); } }

        public static void Reset()
        {
            Loop.Reset();
            PlayerPrefs.Load();
            Input.location.Reset();
            Application.reachable = true;
            Application.quit = false;
        }

        public static void RegisterScene(string name, Action composer) { Loop.Scenes[name] = composer; }

        public static void Start(string firstScene)
        {
            Loop.LoadNow(firstScene, LoadSceneMode.Single);
            RunFrame();
        }

        public static void RunFrame() { Loop.RunFrame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
                Loop.RunFrame();
        }

        public static void SetLocation(float lat, float lon) { Input.location.device = new LocationInfo { latitude = lat, longitude = lon }; }

        // Fingers moved from one screen point to another, reported for the next frame only.
        public static void Touch(params (Vector2 from, Vector2 to)[] fingers)
        {
            Input.now = fingers.Select(f => new Touch { phase = TouchPhase.Moved, position = f.to, deltaPosition = f.to - f.from }).ToArray();
        }

        public static GameObject Find(string path) { return Loop.FindActive(path); }

        public static T Build<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            return (T)Make(typeof(T), name, parent, false, 0, new List<Type>(), c => setup?.Invoke((T)c));
        }

        public static T BuildPrefab<T>(string name, Action<T> setup = null) where T : Component
        {
            return (T)Make(typeof(T), name, null, true, 0, new List<Type>(), c => setup?.Invoke((T)c));
        }

        // Objects built here carry a RectTransform unless their parent has a plain Transform (as objects made under a Canvas do).
        static object Make(Type type, string name, Transform parent, bool prefab, int depth, List<Type> path, Action<Component> setup)
        {
            var go = new GameObject(name, parent == null || parent is RectTransform);
            go.active = false;
            go.template = prefab;
            if (parent != null)
                go.transform.SetParent(parent, false);
            Component main = type == typeof(GameObject) ? null : go.AddComponent(type);
            path.Add(type);
            Fill(go, depth, path);
            path.RemoveAt(path.Count - 1);
            setup?.Invoke(main);
            go.SetActive(true);
            return (object)main ?? go;
        }

        /// <summary>
        /// Gives every serialized GameObject or Component field that is still null a newly built
        /// child object, or a prefab when the field name contains "prefab"; it skips abstract types
        /// and types already on the path and stops at depth six, whereas in Unity an unassigned
        /// reference stays null.
        /// </summary>
        static void Fill(GameObject go, int depth, List<Type> path)
        {
            foreach (Component c in go.components.ToArray())
                for (Type t = c.GetType(); !Cloner.EngineBase(t); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!Cloner.Serialized(f) || f.GetValue(c) != null)
                            continue;
                        Type ft = f.FieldType;
                        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                            f.SetValue(c, Plain(ft, 0));
                        else if (ft.IsAbstract || path.Contains(ft) || depth >= MaxDepth)
                            continue;
                        else if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
                            f.SetValue(c, Make(ft, f.Name, null, true, depth + 1, path, null));
                        else
                            f.SetValue(c, Make(ft, f.Name, go.transform, false, depth + 1, path, null));
                    }
        }

        // Unity's inspector never leaves a serialized string, list, array or [Serializable] class empty (null).
        static object Plain(Type type, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (depth > 5 || type.IsAbstract || !Cloner.SerializableClass(type) || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            object value = Activator.CreateInstance(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Cloner.Serialized(f) && f.GetValue(value) == null && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(value, Plain(f.FieldType, depth + 1));
            return value;
        }
    }
}
