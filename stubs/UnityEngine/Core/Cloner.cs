// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree with its serialized fields, references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    CopyFields(original, copy, map, 0);
                }
                else
                    copy = original.Shallow();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = Copy(source, map, pairs);
            root.active = false;
            foreach (var (s, d) in pairs)
                CopyFields(s, d, map, 0);
            root.m_Name = source.m_Name + "(Clone)";
            if (!(parent is null))
                root.transform.SetParent(parent, worldPositionStays);
            root.SetActive(source.active);
            return map[original];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.m_Name, s.transform is RectTransform);
            d.active = s.active;
            d.layer = s.layer;
            d.tag = s.tag;
            map[s] = d;
            map[s.transform] = d.transform;
            Transform st = s.transform, dt = d.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta;
                dr.anchorMin = sr.anchorMin;
                dr.anchorMax = sr.anchorMax;
                dr.pivot = sr.pivot;
            }
            foreach (Component c in s.components)
            {
                if (c is Transform)
                    continue;
                Component dc = d.AddRaw(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)dc).isEnabled = b.isEnabled;
                map[c] = dc;
                pairs.Add((c, dc));
            }
            foreach (Transform child in st.children)
            {
                Transform ct = Copy(child.gameObject, map, pairs).transform;
                ct.parentRaw = dt;
                dt.children.Add(ct);
            }
            return d;
        }

        internal static bool EngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Serialized fields are copied; the stand-in's own component types keep all their state (Unity keeps it natively).
        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = s.GetType(); t != null && !EngineBase(t); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly && s is Component;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (all ? Kept(f) : Serialized(f))
                        if (TryCopy(f.GetValue(s), map, depth, out object v))
                            f.SetValue(d, v);
                }
            }
        }

        static bool Kept(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        internal static bool Serialized(FieldInfo f) { return Kept(f) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)); }

        internal static bool SerializableClass(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type);
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v is null || v is string || v.GetType().IsValueType)
                return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped))
                    result = mapped;
                return true;
            }
            Type type = v.GetType();
            // Past this nesting depth the field is silently left at its default here, whereas
            // Unity logs a serialization depth limit warning when it stops.
            if (depth > 10)
                return false;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object e))
                        copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                    list.Add(TryCopy(item, map, depth + 1, out object e) ? e : null);
                result = list;
                return true;
            }
            if (!SerializableClass(type))
                return false;
            object fresh = type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, fresh, map, depth + 1);
            result = fresh;
            return true;
        }
    }
}
