// Stand-in for the Unity engine (headless, no rendering): a tiny physics of oriented boxes and the
// data of the rendering components (Renderer, MeshFilter, Mesh, Material, Sprite).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    /// <summary>A box of <see cref="size"/> around <see cref="center"/> in local space, oriented and scaled by the transform.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>World centre, rotation and half extents.</summary>
        internal void GetBox(out Vector3 c, out Quaternion r, out Vector3 h)
        {
            var t = transform;
            c = t.TransformPoint(center);
            r = t.rotation;
            Vector3 s = Vector3.Scale(t.lossyScale, size);
            h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }

        /// <summary>Entry distance along a unit direction; false when missed or when the origin is inside.</summary>
        internal bool RayHit(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
        {
            GetBox(out var c, out var r, out var h);
            var inv = Quaternion.Inverse(r);
            Vector3 o = inv * (origin - c), d = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0; float sign = -1;
            dist = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i], s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            dist = tmin;
            normal = r * n;
            return true;
        }

        internal bool OverlapsSphere(Vector3 p, float radius)
        {
            GetBox(out var c, out var r, out var h);
            Vector3 d = Quaternion.Inverse(r) * (p - c);
            Vector3 clamped = new Vector3(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y), Mathf.Clamp(d.z, -h.z, h.z));
            return (d - clamped).sqrMagnitude <= radius * radius;
        }

        /// <summary>Separating-axis test of two oriented boxes.</summary>
        internal bool Overlaps(BoxCollider other)
        {
            GetBox(out var ca, out var ra, out var ha);
            other.GetBox(out var cb, out var rb, out var hb);
            Vector3[] A = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            Vector3[] B = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            var axes = A.Concat(B).Concat(A.SelectMany(a => B.Select(b => Vector3.Cross(a, b))));
            Vector3 d = cb - ca;
            foreach (var L in axes)
            {
                if (L.sqrMagnitude < 1e-10f) continue;
                float pa = ha.x * Math.Abs(Vector3.Dot(A[0], L)) + ha.y * Math.Abs(Vector3.Dot(A[1], L)) + ha.z * Math.Abs(Vector3.Dot(A[2], L));
                float pb = hb.x * Math.Abs(Vector3.Dot(B[0], L)) + hb.y * Math.Abs(Vector3.Dot(B[1], L)) + hb.z * Math.Abs(Vector3.Dot(B[2], L));
                if (Math.Abs(Vector3.Dot(d, L)) > pa + pb) return false;
            }
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        internal Vector3 acceleration, velocityChange;   // gathered until the next physics step

        /// <summary>Force: velocity += force / mass * dt; Impulse: velocity += force / mass (at the next step).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocityChange += force / mass;
            else acceleration += force / mass;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        /// <summary>The hit Rigidbody's transform, else the collider's.</summary>
        public Transform transform => collider is null ? null : (rigidbody ?? (Component)collider).transform;
    }

    /// <summary>Sent by a CharacterController, which this stand-in has not; here for the scripts that name it.</summary>
    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity => new Vector3(0, -9.81f, 0);

        /// <summary>Enabled box colliders of active scene objects whose layer is in the mask.</summary>
        static IEnumerable<BoxCollider> Boxes(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q != QueryTriggerInteraction.Ignore;   // queries hit triggers by default
            return EngineHost.objects
                .Where(g => !g.destroyed && (layerMask & (1 << g.layer)) != 0 && g.activeInHierarchy && g.IsInScene)
                .SelectMany(g => g.components.OfType<BoxCollider>())
                .Where(b => b.enabled && (triggers || !b.isTrigger));
        }

        /// <summary>The nearest box along the ray within maxDistance; boxes containing the origin are skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var b in Boxes(layerMask, queryTriggerInteraction))
                if (b.RayHit(origin, dir, out float dist, out Vector3 n) && dist <= best)
                {
                    best = dist;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * dist, normal = n, distance = dist, collider = b };
                }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Boxes(layerMask, queryTriggerInteraction).Where(b => b.OverlapsSphere(position, radius)).ToArray<Collider>();

        /// <summary>One step: non-kinematic bodies get gravity and forces, drag, move, and stop on the ground
        /// plane y = 0; then each body box overlapping a trigger box (or a trigger body box overlapping a box)
        /// sends OnTriggerStay(other collider) to the scripts of both objects.</summary>
        internal static void Step(float dt)
        {
            var bodies = EngineHost.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.IsInScene)
                .SelectMany(g => g.components.OfType<Rigidbody>()).ToList();
            foreach (var rb in bodies)
            {
                if (!rb.isKinematic)
                {
                    Vector3 v = rb.velocity + (rb.useGravity ? gravity * dt : Vector3.zero) + rb.acceleration * dt + rb.velocityChange;
                    v *= Math.Max(0f, 1f - rb.drag * dt);
                    Vector3 p = rb.transform.position + v * dt;
                    if (p.y < 0f) { p.y = 0f; if (v.y < 0f) v.y = 0f; }
                    rb.velocity = v;
                    rb.transform.position = p;
                }
                rb.acceleration = rb.velocityChange = Vector3.zero;
            }
            var all = Boxes(AllLayers, QueryTriggerInteraction.Collide).ToList();
            var seen = new HashSet<(int, int)>();
            foreach (var rb in bodies)
                foreach (var a in all.Where(c => c.attachedRigidbody == rb))
                    foreach (var b in all)
                    {
                        if (ReferenceEquals(a, b) || b.attachedRigidbody == rb || !(a.isTrigger || b.isTrigger)) continue;
                        var key = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                        if (!seen.Add(key) || !a.Overlaps(b)) continue;
                        SendTrigger(a.gameObject, b);
                        SendTrigger(b.gameObject, a);
                    }
        }

        static void SendTrigger(GameObject g, Collider other)
        {
            if (!g.activeInHierarchy) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && !mb.destroyed) Messages.Send(mb, "OnTriggerStay", other);
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    /// <summary>Material and Sprite are placeholders; their public constructors are stand-in additions.</summary>
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>The material as set (no per-renderer copy is made).</summary>
        public Material material { get; set; }

        /// <summary>World axis-aligned box around the MeshFilter's mesh bounds.</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                Mesh m = GetComponent<MeshFilter>()?.mesh;
                if (m is null) return new Bounds(t.position, Vector3.zero);
                Bounds lb = m.bounds;
                var w = new Bounds(t.TransformPoint(lb.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 lo = lb.min, hi = lb.max;
                    w.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                }
                return w;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
