// Stand-in for the Unity engine (headless, no rendering): Instantiate's deep copy and the defaults
// that Unity's serializer gives a new component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Clones the GameObject tree of a GameObject or component and returns the clone of
        /// <paramref name="original"/>. The clone is a scene object (also when the original is an asset);
        /// under a parent it keeps the original's local pose, without one the original's world pose.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).m_enabled = b.m_enabled;
            }
            Transform st = src.transform, rt = root.transform;
            if (parent is not null) rt.SetParentCore(parent, false);
            else { rt.m_pos = st.position; rt.m_rot = st.rotation; }
            root.SyncTree();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            g.tag = src.tag;
            g.layer = src.layer;
            g.m_active = src.m_active;
            Transform s = src.transform, t = g.transform;
            t.m_pos = s.m_pos; t.m_rot = s.m_rot; t.m_scale = s.m_scale;
            // Only sizeDelta is carried over from a RectTransform original; Unity's Instantiate
            // also copies its anchors, pivot and anchored position.
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            map[src] = g;
            map[s] = t;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in s.children)
            {
                var cg = CloneTree(child.go, map);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        // Engine bookkeeping (owner link, instance id, lifecycle flags) lives in these classes.
        static bool IsBookkeeping(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) ||
            t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Every declared field is copied, private and unserialized ones included; Unity's
            // Instantiate copies only serialized fields, so there a clone's other fields keep
            // their initializer values, and a field such as a Dictionary gets its own instance
            // rather than sharing the original's, as happens here.
            for (var t = src.GetType(); t != null && !IsBookkeeping(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        /// <summary>Objects of the cloned tree map to their clones; lists, arrays and [Serializable] objects
        /// are copied; anything else is shared.</summary>
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object || v is Delegate) return v;
            Type t = v.GetType();
            if (v is Array a && a.Rank == 1)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (IsSerializableClass(t))
            {
                var c = memberwiseClone.Invoke(v, null);
                // Recording the copy lets two fields that hold the same [Serializable] object end
                // up sharing one copy; Unity's serializer, without SerializeReference, gives each
                // field a separate copy.
                map[v] = c;
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }

        static bool IsBcl(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.") || t.Namespace.StartsWith("Microsoft."));

        /// <summary>A plain class marked [Serializable] (itself or a base class outside the .NET library).</summary>
        internal static bool IsSerializableClass(Type t)
        {
            if (t.IsValueType || t.IsInterface || t.IsArray || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                if (!IsBcl(b) && b.IsDefined(typeof(SerializableAttribute), false)) return true;
            return false;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static bool IsSerializableType(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) ||
            typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));

        /// <summary>What Unity's serializer gives a new component or ScriptableObject: null serialized
        /// strings become "", lists and arrays empty, [Serializable] class objects new instances.</summary>
        internal static void FillDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            for (var t = obj.GetType(); t != null && !IsBookkeeping(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    Type ft = f.FieldType;
                    if (ft.IsValueType || !IsSerialized(f) || f.GetValue(obj) != null) continue;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializableType(ft.GetElementType()))
                        v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(ft.GetGenericArguments()[0]))
                        v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        FillDefaults(v, depth + 1);
                    }
                    if (v != null) f.SetValue(obj, v);
                }
        }
    }
}
