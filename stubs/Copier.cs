// Stand-in for Unity's serializer (UnityEngine): Instantiate copies the serialized fields of a
// hierarchy, and new components and ScriptableObjects get empty values for null serializable fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Copier
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        yield return f;
        }

        /// <summary>
        /// Only value types in the UnityEngine namespace pass this check, so a field whose type is
        /// a user's [Serializable] struct stays at its default in a copy, while Unity copies such
        /// structs. An array or list whose elements are themselves arrays or lists also passes, by
        /// recursion, though Unity does not serialize nested collections like these.
        /// </summary>
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
            || (t.IsValueType && t.Namespace == "UnityEngine") || PlainClass(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]));

        static bool PlainClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

        /// <summary>Gives null lists, arrays, strings, events and plain classes empty values.</summary>
        internal static void Fill(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
                if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Empty(f.FieldType, depth));
        }

        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            var o = Activator.CreateInstance(t, true);
            if (PlainClass(t)) Fill(o, depth + 1);
            return o;
        }

        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var outer = Host.pending;
            Host.pending = new List<GameObject>();
            var made = Host.pending;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (var f in Fields(from.GetType()))
                            f.SetValue(pair.Value, Value(f.GetValue(from), map));
            }
            finally { Host.pending = outer; }
            if (outer != null) outer.AddRange(made);
            else Host.Wake(made);
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name at every level, the root included, whereas Unity's
            // Instantiate appends "(Clone)" to the root's name.
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            var from = source.transform;
            if (from is RectTransform)
            {
                var rect = new RectTransform { gameObject = copy };
                copy.components[0] = copy.transform = rect;
            }
            copy.transform.localPosition = from.localPosition;
            copy.transform.rotation = from.rotation;
            copy.transform.localScale = from.localScale;
            map[from] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase e: return e.CopyFor(map);
                case string _: return v;
                case IList list when v.GetType().IsArray || v.GetType().IsGenericType:
                    var copy = v.GetType().IsArray ? Array.CreateInstance(v.GetType().GetElementType(), list.Count) : (IList)Activator.CreateInstance(v.GetType());
                    for (int i = 0; i < list.Count; i++)
                        if (copy.IsFixedSize) copy[i] = Value(list[i], map); else copy.Add(Value(list[i], map));
                    return copy;
            }
            if (v.GetType().IsValueType) return v;
            var plain = Activator.CreateInstance(v.GetType(), true);
            foreach (var f in Fields(v.GetType())) f.SetValue(plain, Value(f.GetValue(v), map));
            return plain;
        }
    }
}
