// Stand-in for Unity's player loop: messages, coroutines, invokes, destruction, scene loads and simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Loop
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal float rate;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Queue<(string name, LoadSceneMode mode)> Loads = new Queue<(string, LoadSceneMode)>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        internal static double time;
        internal static int frame, stamp;
        internal static float step = 1f / 30f, deltaTime;
        internal static string activeScene = "";
        internal static event Action OnFrame;

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static bool IsTemplate(GameObject go) { return go.transform.root.gameObject.template; }

        internal static GameObject[] SceneObjects() { return Objects.Where(g => !g.destroyed && !IsTemplate(g)).ToArray(); }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().ToArray(); }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(c.gameObject))
                    yield return g;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, params Type[] args)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo found))
                    return found;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    found = t.GetMethod(name, flags, null, args, null);
                return methods[(type, name)] = found;
            }
        }

        internal static void Send(Object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Select(a => a.GetType()).ToArray());
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isEnabled && !mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour mb)
        {
            if (!mb.enabledCalled)
                return;
            mb.enabledCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void HierarchyActivation(GameObject go, bool activated)
        {
            if (activated)
            {
                Activate(go);
                return;
            }
            foreach (GameObject g in Subtree(go).ToArray())
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    Sleep(mb);
                    StopCoroutines(mb, c => true);
                }
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (MonoBehaviour mb in Behaviours(go))
                Wake(mb);
            foreach (Transform c in go.transform.children.ToArray())
                Activate(c.gameObject);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            Routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Kill(c);
                    return;
                }
                if (c.done)
                    return;
                if (!more)
                {
                    Kill(c);
                    foreach (Coroutine w in c.waiters.ToArray())
                        Step(w);
                    return;
                }
                object y = c.routine.Current;
                c.current = y;
                c.stamp = ++stamp;
                c.frame = frame;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.until = time + w.seconds - 1e-6;
                        return;
                    // Realtime waits use the same simulated clock as WaitForSeconds, not real time
                    // as in Unity.
                    case WaitForSecondsRealtime w:
                        c.until = time + w.seconds - 1e-6;
                        return;
                    case Coroutine other:
                        if (other.done)
                            continue;
                        other.waiters.Add(c);
                        return;
                    case IEnumerator nested:
                        Coroutine child = StartCoroutine(c.owner, nested, null);
                        if (child == null || child.done)
                            continue;
                        child.waiters.Add(c);
                        c.current = child;
                        return;
                    default:
                        return;
                }
            }
        }

        static void Kill(Coroutine c)
        {
            c.done = true;
            Routines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in Routines.Where(c => c.owner == (object)owner && which(c)).ToArray())
                Kill(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            int start = stamp;
            foreach (Coroutine c in Routines.ToArray())
                if (!c.done && c.stamp <= start && ready(c))
                    Step(c);
        }

        static bool NextFrame(Coroutine c)
        {
            switch (c.current)
            {
                case WaitForSeconds _:
                case WaitForSecondsRealtime _:
                    return c.frame < frame && time >= c.until;
                case YieldInstruction _:
                    return false;
                default:
                    return c.frame < frame;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            Invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in Invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    Invokes.Remove(i);
                    continue;
                }
                if (time + 1e-6 < i.at || !Invokes.Contains(i))
                    continue;
                if (i.rate > 0f)
                    i.at += i.rate;
                else
                    Invokes.Remove(i);
                if (i.owner.go.activeInHierarchy)
                {
                    if (FindMethod(i.owner.GetType(), i.method) == null)
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    else
                        Send(i.owner, i.method);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
                return;
            GameObject go = obj as GameObject ?? (obj as Component)?.go;
            if (!(go is null) && IsTemplate(go))
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
            else
                doomed.Add((obj, time + delay - 1e-6));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    HierarchyActivation(go, false);
                GameObject[] all = Subtree(go).ToArray();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in Behaviours(g))
                        if (mb.awoken)
                            Send(mb, "OnDestroy");
                go.transform.parentRaw?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                        Forget(c);
                    g.destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Sleep(mb);
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                comp.go.components.Remove(comp);
                Forget(comp);
            }
            else
                obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, r => true);
                Invokes.RemoveAll(i => i.owner == (object)mb);
            }
        }

        // ---- scenes ----

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in SceneObjects().Where(g => g.transform.parentRaw is null && !g.keepOnLoad))
                    DestroyNow(root);
                activeScene = name;
            }
            if (Scenes.TryGetValue(name, out Action composer))
            {
                try
                {
                    composer();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else
                Debug.LogWarning("Scene '" + name + "' has no composer; it is loaded empty");
            SceneManager.RaiseLoaded(new Scene(name), mode);
        }

        internal static GameObject FindActive(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && !(t is null) && t.name == parts[i])
                {
                    t = t.parentRaw;
                    i--;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }

        // ---- the frame ----

        static void Each(string message, Func<MonoBehaviour, bool> filter)
        {
            foreach (GameObject go in SceneObjects())
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (!mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy && filter(mb))
                        Send(mb, message);
        }

        internal static void RunFrame()
        {
            frame++;
            // Simulated time advances by the fixed step every frame, whatever the wall clock does;
            // Unity's deltaTime is the measured length of the last frame.
            time += step;
            deltaTime = step;
            try
            {
                OnFrame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            for (int n = Loads.Count; n > 0; n--)
            {
                var load = Loads.Dequeue();
                LoadNow(load.name, load.mode);
            }
            Input.location.Tick();
            Each("Start", mb =>
            {
                if (mb.started || !mb.awoken)
                    return false;
                return mb.started = true;
            });
            // FixedUpdate runs exactly once per frame here; Unity runs it on its own fixed
            // timestep, so a frame can see no calls or several.
            Each("FixedUpdate", mb => mb.started);
            Resume(c => c.current is WaitForFixedUpdate);
            Triggers();
            Each("Update", mb => mb.started);
            RunInvokes();
            Resume(NextFrame);
            Each("LateUpdate", mb => mb.started);
            Resume(c => c.current is WaitForEndOfFrame);
            Input.now = new Touch[0];
            foreach (var d in doomed.ToArray())
                if (d.at <= time)
                {
                    doomed.Remove(d);
                    DestroyNow(d.obj);
                }
        }

        static void Triggers()
        {
            // Pairs are any overlapping sphere colliders on two different active objects, with no
            // Rigidbody looked for in this selection and no OnTriggerStay sent; Unity needs a
            // Rigidbody on one side and also sends OnTriggerStay while they overlap.
            SphereCollider[] all = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<SphereCollider>()).ToArray();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].go != all[j].go && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            var before = touching;
            touching = now;
            foreach (var p in now.Where(p => !before.Contains(p)))
                Touch(p.Item1, p.Item2, "OnTriggerEnter");
            foreach (var p in before.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
                Touch(p.Item1, p.Item2, "OnTriggerExit");
        }

        static void Touch(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (self.go.activeInHierarchy)
                    foreach (MonoBehaviour mb in Behaviours(self.go))
                        if (!mb.destroyed)
                            Send(mb, message, other);
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects.Where(g => !g.destroyed && g.transform.parentRaw is null).ToArray())
                DestroyNow(go);
            Objects.Clear();
            Routines.Clear();
            Invokes.Clear();
            Scenes.Clear();
            Loads.Clear();
            doomed.Clear();
            touching.Clear();
            time = 0;
            frame = 0;
            deltaTime = 0f;
            activeScene = "";
            SceneManager.ClearHandlers();
        }
    }
}
