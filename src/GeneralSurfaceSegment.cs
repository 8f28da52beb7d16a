using UnityEngine;

// A GeneralSurfaceSegment for the Surface Class, if group segments (individual walls might share corners), want to be used in the future
public class GeneralSurfaceSegment
{
    private Vector3 lowerLeftCorner, lowerRightCorner, upperLeftCorner, upperRightCorner;
    public Vector3 NormalVector { get; set; }
}
