// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, template;
        internal string tag = "Untagged";
        internal static GameObject constructing;

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            m_Name = name ?? "";
            AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
            Loop.Register(this);
        }

        public Transform transform { get; internal set; }
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parentRaw)
                    if (!t.gameObject.active || t.gameObject.template)
                        return false;
                // A destroyed object reads as inactive here, while Unity throws
                // MissingReferenceException when a destroyed GameObject is accessed.
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this silently does nothing here; Unity throws
            // MissingReferenceException instead.
            if (active == value || destroyed)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Loop.HierarchyActivation(this, !was);
        }

        internal Component AddRaw(Type type)
        {
            GameObject prev = constructing;
            constructing = this;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.go = this;
                if (c is Transform t)
                    transform = t;
                components.Add(c);
                return c;
            }
            finally
            {
                constructing = prev;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(transform) ? transform : transform.ToRect();
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in req.types)
                    if (need != null && GetComponent(need) is null)
                        AddComponent(need);
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && !(GetComponent(t) is null))
                {
                    Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added");
                    return null;
                }
            Component c = AddRaw(type);
            if (c is MonoBehaviour mb && activeInHierarchy)
                Loop.Wake(mb);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool inactive, List<T> found)
        {
            if (!inactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, inactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parentRaw)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        public static GameObject Find(string name) { return Loop.FindActive(name); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }
}
