// Stand-in for the Unity engine (headless, no rendering): the frame loop that Unity's player runs
// (EngineHost, a stand-in-only class for the example and tests), message dispatch, Time, Input, KeyCode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine: scene loading, frames, held keys and mouse movement.</summary>
    public static class EngineHost
    {
        internal sealed record PendingInvoke(MonoBehaviour target, string method, double due, int frame);

        internal static readonly List<GameObject> objects = new List<GameObject>();          // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2 mouseDelta;
        internal static double time;

        /// <summary>False while the scene is being built.</summary>
        public static bool SceneLoaded { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Wakes every active scene object: per root in creation order, depth first, parents first.</summary>
        public static void LoadScene()
        {
            if (SceneLoaded) return;
            SceneLoaded = true;
            foreach (var root in SceneRoots()) root.SyncTree();
        }

        /// <summary>One frame: pending Starts, Update, FixedUpdate and a physics step, due Invokes, then
        /// destroys; afterwards Time advances by Time.deltaTime and the mouse movement clears.</summary>
        public static void RunFrame()
        {
            FrameCount++;
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (!mb.destroyed && !mb.started && mb.live) { mb.started = true; Messages.Send(mb, "Start"); }
                }
            }
            SendToStarted("Update");
            SendToStarted("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.frame >= FrameCount || time + 1e-6 < inv.due) continue;
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                if (Messages.Find(inv.target.GetType(), inv.method, false) is MethodInfo m && m.GetParameters().Length == 0)
                    Messages.Send(inv.target, inv.method);
                else Debug.LogError($"Trying to Invoke method: {inv.target.GetType().Name}.{inv.method} couldn't be called.");
            }
            var due = destroys.Where(d => d.due <= time + 1e-6).ToList();
            destroys.RemoveAll(d => d.due <= time + 1e-6);
            foreach (var d in due) Object.DestroyNow(d.obj);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
            time += Time.deltaTime;
            mouseDelta = Vector2.zero;
        }

        static void SendToStarted(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.live) Messages.Send(mb, message);
        }

        /// <summary>Forgets every object (old references then compare equal to null), pending invokes and
        /// destroys, held keys, Time, Cursor, Screen and the quit flag; the scene is unloaded.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); pendingStarts.Clear(); invokes.Clear(); destroys.Clear();
            keys.Clear();
            mouseDelta = Vector2.zero;
            time = 0;
            FrameCount = 0;
            SceneLoaded = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            Application.QuitRequested = false;
        }

        /// <summary>Marks a tree as an asset (prefab): outside the scene, no messages, no physics. Call it
        /// before LoadScene. Its clones are scene objects.</summary>
        public static void MakeAsset(GameObject root) => root.isAsset = true;

        /// <summary>Root GameObjects of the scene (active or not; not destroyed, not assets), in creation order.</summary>
        public static List<GameObject> SceneRoots() =>
            objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parentT is null).ToList();

        /// <summary>Holds or releases a key (Input.GetKey, GetAxisRaw "Horizontal"/"Vertical").</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        /// <summary>Mouse movement for the next frame (Input.GetAxisRaw "Mouse X"/"Mouse Y").</summary>
        public static void SetMouseDelta(Vector2 delta) => mouseDelta = delta;
    }

    /// <summary>Finds messages (Awake, Update, OnTriggerStay, ...) by name on a script's class or its base
    /// classes, private ones included, the most derived declaration first; exceptions are logged.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.ContainsGenericParameters && x.GetParameters().Length <= 1)
                    .OrderBy(x => withArg ? -x.GetParameters().Length : x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name, withArg)] = m;
        }

        /// <summary>Calls the message if the object has it (with the argument when it takes one).</summary>
        internal static bool Send(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name, arg != null);
            if (m == null) return false;
            try { m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        /// <summary>Seconds at the start of this frame: 0 in the first frame, then 0.02 more each frame.</summary>
        public static float time => (float)EngineHost.time;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineHost.keys.Contains(key);

        /// <summary>"Horizontal" from A/D (and the arrows), "Vertical" from W/S, "Mouse X"/"Mouse Y" from the
        /// mouse movement of this frame.</summary>
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            "Mouse X" => EngineHost.mouseDelta.x,
            "Mouse Y" => EngineHost.mouseDelta.y,
            _ => throw new ArgumentException($"Input Axis {axisName} is not setup."),
        };
        /// <summary>Without smoothing here: the same as GetAxisRaw.</summary>
        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift,
    }
}
