/*
 * Adds position, height and width properties to a GeneralSurfaceSegment.
 */
using UnityEngine;

public class WallSegment : GeneralSurfaceSegment
{
    public Vector3 Position { get; set; }
    public float Height { get; set; }
    public float Width { get; set; }
}
