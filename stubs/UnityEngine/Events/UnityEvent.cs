// Stand-in for Unity's UnityEngine.Events. Runtime listeners (AddListener) stay with their event object; persistent
// listeners (what Unity's inspector wires, set here by the host) name a method of a scene object, so that
// Instantiate copies them pointing into the copy. Invoke calls the persistent ones first, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        [SerializeField] private List<PersistentCall> persistent = new List<PersistentCall>();

        protected void Add(Delegate d)
        {
            listeners.Add(d);
        }

        /// <summary>
        /// Drops only the most recently added matching delegate, so a listener added twice still
        /// runs once; Unity's RemoveListener drops every match.
        /// </summary>
        protected void Remove(Delegate d)
        {
            int i = listeners.LastIndexOf(d);
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void AddPersistent(Object target, string method)
        {
            if (target == null || Find(target.GetType(), method, -1) == null)
            {
                throw new ArgumentException("No method " + method + " on " + target + " for a persistent listener.");
            }
            persistent.Add(new PersistentCall { target = target, method = method });
        }

        // The persistent calls, then a copy of the runtime listeners (a listener may add or remove listeners).
        protected Delegate[] Call(params object[] args)
        {
            foreach (PersistentCall p in persistent.ToArray())
            {
                if (p.target == null)
                {
                    continue;
                }
                MethodInfo m = Find(p.target.GetType(), p.method, args.Length) ?? Find(p.target.GetType(), p.method, 0);
                try
                {
                    m?.Invoke(p.target, m.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return listeners.ToArray();
        }

        private static MethodInfo Find(Type type, string name, int count)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && (count < 0 || m.GetParameters().Length == count))
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (Delegate d in Call())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Call(arg0))
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Call(arg0, arg1))
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
