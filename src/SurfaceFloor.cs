using UnityEngine;

// Specialized class for Floor
public class SurfaceFloor : Surface
{
    void Awake()
    {
        SurfaceSetup();
        normalVector = new Vector3(0f, 1.0f, 0f);  // Pointing upwards
        // This value overrides the d computed in SurfaceSetup.
        d = 0f; // Passes through the y=0 plane
        gameObject.tag = "Floor";
    }
}
