// Stand-in for the Unity engine (headless, no rendering): Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with Unity's null semantics and lifecycle messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string m_name = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get => this is Component c && c.go is not null ? c.go.name : m_name;
            set { if (this is Component c && c.go is not null) c.go.name = value; else m_name = value ?? ""; }
        }
        public int GetInstanceID() => instanceId;

        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => (other is null || other is Object) && this == (Object)other;
        public override int GetHashCode() => instanceId;
        public override string ToString() => Alive(this) ? $"{name} ({GetType().FullName})" : "null";

        /// <summary>Clones the whole GameObject tree of a GameObject or a component; returns the clone of the original.</summary>
        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        /// <summary>The clone keeps the original's local pose under the parent.</summary>
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) EngineHost.destroys.Add((obj, EngineHost.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!Alive(o)) return;
            if (o is GameObject g)
            {
                var tree = new List<GameObject>();
                Collect(g, tree);
                foreach (var x in tree) x.dying = true;
                foreach (var x in tree)
                    foreach (var mb in x.components.OfType<MonoBehaviour>().ToArray()) Retire(mb);
                g.transform.parentT?.children.Remove(g.transform);
                foreach (var x in tree) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { mb.dying = true; Retire(mb); }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var t in g.transform.children) Collect(t.go, into);
        }

        static void Retire(MonoBehaviour mb)
        {
            mb.Sync();   // OnDisable if it was enabled
            if (mb.awoken) Messages.Send(mb, "OnDestroy");
        }
    }

    public class Component : Object
    {
        internal GameObject go;   // owner

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>Setting it sends OnEnable/OnDisable when the GameObject is active in the scene.</summary>
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; (this as MonoBehaviour)?.Sync(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live, startQueued, dying;   // lifecycle bookkeeping, not cloned

        /// <summary>Brings the messages up to date: Awake once when first active in the loaded scene, then
        /// OnEnable/OnDisable as it becomes live (active and enabled) or stops; a Start is queued once.</summary>
        internal void Sync()
        {
            if (destroyed) return;
            bool active = !dying && go.IsLive;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                active = !dying && go.IsLive;
            }
            bool shouldLive = active && m_enabled;
            if (shouldLive && !live)
            {
                live = true;
                if (!started && !startQueued) { startQueued = true; EngineHost.pendingStarts.Add(this); }
                Messages.Send(this, "OnEnable");
            }
            else if (!shouldLive && live)
            {
                live = false;
                Messages.Send(this, "OnDisable");
            }
        }

        /// <summary>Calls the method (any visibility, no parameters) after that many seconds, in a later frame.</summary>
        public void Invoke(string methodName, float time) =>
            EngineHost.invokes.Add(new EngineHost.PendingInvoke(this, methodName, EngineHost.time + time, EngineHost.FrameCount));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();   // [0] is the transform
        internal Transform m_transform;
        internal bool m_active = true, isAsset, dying;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        /// <summary>Listing typeof(RectTransform) gives the object a RectTransform instead of a Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = components != null && components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_transform.go = this;
            this.components.Add(m_transform);
            EngineHost.objects.Add(this);
            foreach (var t in components ?? Type.EmptyTypes) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !destroyed && (m_transform.parentT is null || m_transform.parentT.go.activeInHierarchy);

        /// <summary>Not under an asset (prefab) root.</summary>
        internal bool IsInScene
        {
            get { for (var t = m_transform; t is not null; t = t.parentT) if (t.go.isAsset) return false; return true; }
        }
        internal bool IsLive => EngineHost.SceneLoaded && !dying && !destroyed && activeInHierarchy && IsInScene;

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            SyncTree();
        }

        /// <summary>Updates the lifecycle of this object's scripts and then its children's.</summary>
        internal void SyncTree()
        {
            if (!EngineHost.SceneLoaded || destroyed) return;
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Sync();
            foreach (var child in m_transform.children.ToArray()) child.go.SyncTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component with what Unity's serializer gives it (Cloner.FillDefaults) and wakes it at
        /// once when the object is active in the loaded scene. Adding a RectTransform replaces the Transform,
        /// keeping its parent, children and pose.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && m_transform is not RectTransform) ReplaceTransform(new RectTransform());
                return type.IsInstanceOfType(m_transform) ? m_transform : null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(c, 0);
            Attach(c);
            (c as MonoBehaviour)?.Sync();
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }

        void ReplaceTransform(RectTransform rt)
        {
            var old = m_transform;
            rt.go = this;
            rt.m_pos = old.m_pos; rt.m_rot = old.m_rot; rt.m_scale = old.m_scale;
            rt.parentT = old.parentT;
            if (old.parentT is not null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            components[0] = m_transform = rt;
            old.destroyed = true;
        }

        /// <summary>The first component of type T (derived classes and interfaces too).</summary>
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t is not null; t = t.parentT)
                if (t.go.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so, 0);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }
}
