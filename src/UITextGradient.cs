/*
 * Mesh effect that tints the vertices of a UI graphic with a two-color gradient rotated by
 * m_angle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
	[SerializeField]
	public Color m_color1 = Color.white;

	[SerializeField]
	public Color m_color2 = Color.white;

	[Range(-180f, 180f)]
	[SerializeField]
	public float m_angle = 0f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled)
            return;

        var rect = graphic.rectTransform.rect;

        // We want to use our local matrix only if it is magnitude of 1 else we are technically scaling the 
        // matrix
        var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), UIGradientUtils.RotationDir(m_angle));

        UIVertex vertex = default(UIVertex);

        // Each vertex takes one of four corner positions from its index mod 4, so every quad, such
        // as each glyph of text, gets the whole gradient. The rotated y picks the blend, with 0
        // giving m_color2 and 1 giving m_color1, and multiplying keeps the vertex's own color, so
        // white gradient colors leave it unchanged.
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            var position = UIGradientUtils.VerticePositions[i % 4];
            var localPosition = localPositionMatrix * position;
            vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);
            vh.SetUIVertex(vertex, i);
        }
    }
}
