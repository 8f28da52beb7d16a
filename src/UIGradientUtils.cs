/*
 * Geometry for UITextGradient: the direction of the gradient angle, the corners of a text quad and
 * a matrix that places a point along that direction, 0 at the quad's first edge and 1 at the last.
 */
using UnityEngine;

public static class UIGradientUtils
{
    /// <summary>
    /// An affine 2D map: [m00 m01 m02; m10 m11 m12] times (x, y, 1).
    /// </summary>
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00; this.m01 = m01; this.m02 = m02;
            this.m10 = m10; this.m11 = m11; this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    /// <summary>
    /// Corners of the unit square in the order a text quad lists its vertices: bottom-left,
    /// top-left, top-right, bottom-right.
    /// </summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    /// <summary>
    /// Unit direction of the angle, measured counterclockwise from up: 0 gives (0, 1), 90 gives
    /// (-1, 0), so angle 0 is a bottom-to-top gradient.
    /// </summary>
    public static Vector2 RotationDir(float angleDegrees)
    {
        float rad = angleDegrees * Mathf.Deg2Rad;
        return new Vector2(-Mathf.Sin(rad), Mathf.Cos(rad));
    }

    /// <summary>
    /// Maps a point of rect to (place across dir, place along dir), each running from 0 to 1 over
    /// the rect's corners. With dir (0, 1), y is 0 at the bottom and 1 at the top.
    /// </summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        Vector2 across = new Vector2(dir.y, -dir.x);
        float alongMin, alongSpan, acrossMin, acrossSpan;
        SpanOfCorners(rect, dir, out alongMin, out alongSpan);
        SpanOfCorners(rect, across, out acrossMin, out acrossSpan);
        return new Matrix2x3(across.x / acrossSpan, across.y / acrossSpan, -acrossMin / acrossSpan,
                             dir.x / alongSpan, dir.y / alongSpan, -alongMin / alongSpan);
    }

    // Smallest projection of the rect's corners on axis, and the spread of the projections
    private static void SpanOfCorners(Rect rect, Vector2 axis, out float min, out float span)
    {
        min = float.MaxValue;
        float max = float.MinValue;
        foreach (Vector2 corner in VerticePositions)
        {
            float p = (rect.x + corner.x * rect.width) * axis.x + (rect.y + corner.y * rect.height) * axis.y;
            min = Mathf.Min(min, p);
            max = Mathf.Max(max, p);
        }
        span = (max - min > 0.0f) ? max - min : 1.0f;
    }
}
