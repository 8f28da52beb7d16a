using UnityEngine;

public class Roof : Surface
{
    void Start()
    {
        SurfaceSetup();
        // With the normal (0,-1,0), setting d to the height makes the reflection land at y = 2h -
        // y.
        normalVector = new Vector3(0f, -1.0f, 0f);  // Pointing Downwards so the experience only occurs in the box border and not above
        d = this.transform.position.y;
        gameObject.tag = "Roof";
    }

    public void SetHeight(float newHeight)
    {
        Vector3 currPos = this.transform.position;  // position not local position
        transform.position = new Vector3(currPos.x, newHeight, currPos.z);
        // d must follow the height, or Reflect would mirror about the old plane.
        d = newHeight;
    }
    
    public override float GetHeight()
    {
        return this.transform.position.y;
    }
}
