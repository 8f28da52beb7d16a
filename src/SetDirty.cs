using UnityEngine;
using UnityEngine.UI;

public class SetDirty : MonoBehaviour
{
    public Graphic m_graphic;

    /// <summary>
    /// Unity calls Reset only in the editor, when the component is added or reset, so m_graphic is
    /// filled from the same object then.
    /// </summary>
    void Reset()
    {
        m_graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        // Force the mesh to be rebuilt every frame
        m_graphic.SetVerticesDirty();
    }
}
