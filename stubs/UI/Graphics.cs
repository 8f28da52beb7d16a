// Stand-in for the Unity engine (headless, no rendering): UnityEngine.UI graphics.
// Nothing is drawn; a graphic's mesh is one quad that mesh effects may change and that the
// example can read back.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// One vertex of a UI mesh (the engine stores a Color32; a Color serves here).
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    /// The vertices of a UI mesh while it is being built.
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        internal List<UIVertex> ToList() { return new List<UIVertex>(m_Verts); }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [NonSerialized] private List<UIVertex> m_Vertices = new List<UIVertex>();

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        /// The object's RectTransform. A graphic always lives on one (the engine requires it), so a
        /// plain Transform is replaced by a RectTransform here, keeping parent, children and pose.
        public RectTransform rectTransform
        {
            get
            {
                if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
                return (RectTransform)transform;
            }
        }

        /// Stand-in only: the vertices of the mesh as last built by SetVerticesDirty.
        public IReadOnlyList<UIVertex> vertices { get { return m_Vertices ?? new List<UIVertex>(); } }

        /// Rebuilds the mesh at once: one white quad over the rect (bottom-left, top-left,
        /// top-right, bottom-right), then each enabled BaseMeshEffect on the object modifies it.
        public virtual void SetVerticesDirty()
        {
            Rect r = rectTransform.rect;
            var vh = new VertexHelper();
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin, 0f), color = Color.white });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax, 0f), color = Color.white });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax, 0f), color = Color.white });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin, 0f), color = Color.white });
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
            {
                if (effect.enabled) effect.ModifyMesh(vh);
            }
            m_Vertices = vh.ToList();
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] protected Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    /// A component that changes the mesh of the Graphic on its object.
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
