// Stand-in for the Unity engine (headless, no rendering): Transform and RectTransform, the pose
// hierarchy (local position, rotation and scale composed through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_pos;
        internal Quaternion m_rot = Quaternion.identity;
        internal Vector3 m_scale = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_pos; set => m_pos = value; }
        public Quaternion localRotation { get => m_rot; set => m_rot = value.normalized; }
        public Vector3 localScale { get => m_scale; set => m_scale = value; }

        public Vector3 position
        {
            get => parentT is null ? m_pos : parentT.TransformPoint(m_pos);
            set => m_pos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? m_rot : parentT.rotation * m_rot;
            set => m_rot = (parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value).normalized;
        }
        /// <summary>
        /// Multiplies the local scales component by component up the parent chain and ignores
        /// rotation. Unity derives lossyScale from the full world matrix, so the two give different
        /// results when a rotated child sits under a parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentT is null ? m_scale : Vector3.Scale(parentT.lossyScale, m_scale);

        public Vector3 forward => rotation * Vector3.forward;
        /// <summary>Setting it rotates the transform by FromToRotation(Vector3.right, value).</summary>
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(m_rot) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - m_pos);
            return new Vector3(Div(q.x, m_scale.x), Div(q.y, m_scale.y), Div(q.z, m_scale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        /// <summary>Direct child by name, or a path of names separated by '/'; null when missing.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>Keeps the world pose (Unity's default).</summary>
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            SetParentCore(p, worldPositionStays);
            go.SyncTree();
        }

        internal void SetParentCore(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; t is not null; t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a Transform to itself or to one of its children."); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = wp;
            rotation = wr;
            if (p is null) m_scale = ws;
            else { Vector3 ps = p.lossyScale; m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
        }
    }

    /// <summary>A Transform with a size; pivot and anchors at the centre, so anchoredPosition is the
    /// local position's x and y and rect is centred on the pivot.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_pos.x, m_pos.y);
            set => m_pos = new Vector3(value.x, value.y, m_pos.z);
        }
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
