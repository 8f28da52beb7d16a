/*
 * Models one reflecting plane of the room as a unit normal and an offset d, both taken from the
 * object's transform, and mirrors points across it with Reflect. SurfaceSetup fills in the plane
 * and also the saved height and y position from the transform. UpdateNormal refreshes the plane
 * after the object moves or turns. The virtual members here only log an error, and Wall overrides
 * them with working versions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Extendable Surface class for walls and floors and ceilings
public class Surface : MonoBehaviour
{
    /// <summary>
    /// The plane is defined as all points p where Dot(p, normalVector) = -d.
    /// </summary>
    protected float d;
    protected Vector3 normalVector;
    public string surfaceName;
    public float savedHeight, savedYPos;
    private int wallNum;
    protected SpeakerTableTabCItem tabCItem;

    void Awake()
    {
        SurfaceSetup();
    }

    public Vector3 Reflect(Vector3 point)
    {
        // Subtracts twice the signed distance along the normal, which needs a unit-length normal.
        // Example: normal (0,0,1) and d = -2 give the plane z = 2; for the point (0,0,5), 5 - 2 =
        // 3, so the result is (0,0,5) - 6·(0,0,1) = (0,0,-1).
        return point - 2.0f * (Vector3.Dot(point, normalVector) + d) * normalVector;
    }

    protected void SurfaceSetup()
    {
        this.gameObject.tag = "Surface";
        surfaceName = Constants.DEFAULT_SURFACE_NAME;
        normalVector = this.transform.forward;
        // Callers that move a surface afterwards rely on the overrides or on UpdateNormal.
        d = -1.0f * Vector3.Dot(this.transform.position, normalVector);
        // These saved values let Wall restore its height and y position after a roof has stretched
        // it.
        savedHeight = this.transform.localScale.y;
        savedYPos = this.transform.position.y;
    }

    public int GetWallNum()
    {
        return wallNum;
    }
    public void SetWallNum(int wallNumToSet)
    {
        wallNum = wallNumToSet;
    }

    public void UpdateNormal()
    {
        // Normalizing keeps Reflect's distance formula exact.
        normalVector = this.transform.forward.normalized;
        d = -1.0f * Vector3.Dot(this.transform.position, normalVector);
    }

    public void PrintNormal()
    {
        Debug.Log("x rot = " + normalVector.x.ToString());
        Debug.Log("y rot = " + normalVector.y.ToString());
        Debug.Log("z rot = " + normalVector.z.ToString());
    }

    public virtual void AdjustWallHeight(float newHeight, bool saveNewHeight)
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
    }

    public virtual void ReturnWallToSavedHeight()
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
    }

    public virtual float GetHeight()
    {
        // The base height is the scale captured at setup, not the live scale. Roof overrides this
        // with its y position.
        return savedHeight;
    }

    public string GetSurfaceName()
    {
        return surfaceName;
    }

    public void SetSurfaceName(string newSurfaceName)
    {
        surfaceName = newSurfaceName;
    }

    public virtual Vector2 CalculateStartPoint()
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
        return new Vector2(0,0);
    }

    public virtual Vector2 CalculateEndPoint()
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
        return new Vector2(0,0);
    }

    public virtual void UpdateRotationFromStartAndEnd(Vector2 start, Vector2 end)
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
    }

    public virtual void SetTabCItem(SpeakerTableTabCItem itemToAssign)
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
    }

    public virtual void UpdateTabC()
    {
        Debug.LogError("This function is not implemented for this class!!!  Don't call it");
    }
}
