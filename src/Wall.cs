/*
 * Gives walls their height handling and their line on the floor plan. A height change sets the
 * vertical scale and the centre together, and can save them for a later restore. The start and end
 * points are the two ends of the wall's width along its right axis, projected onto x and z.
 * UpdateRotationFromStartAndEnd rebuilds scale, position and rotation from such a pair. The wall's
 * table row is shown and hidden along with the wall itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Useful child class for walls, mainly dealing in width scales and height scales because of the Front Wall abilities
public class Wall : Surface
{
    void Start()
    {
        // SurfaceSetup already ran in Awake, so this captures the pose the pool set after
        // instantiation; a name given before the first frame (the room window's) is kept.
        string givenName = surfaceName;
        SurfaceSetup();
        surfaceName = givenName;
    }

    void OnEnable()  // For TableItem
    {
        // The pool instantiates the wall, which runs OnEnable, before it calls SetTabCItem, so the
        // row can still be null here.
        if (tabCItem != null)
        {
            tabCItem.gameObject.SetActive(true);
        }
    }

    void OnDisable()  // For TableItem
    {        
        if (tabCItem != null)
        {
            tabCItem.gameObject.SetActive(false);
        }

    }

    public override void AdjustWallHeight(float newHeight, bool saveNewHeight)
    {
        Vector3 currPos = this.transform.position;
        Vector3 currScale = this.transform.localScale;
        // The centre goes to half the height, e.g. newHeight 3 gives a y position of 1.5 and a y
        // scale of 3.
        transform.position = new Vector3(currPos.x, newHeight/2, currPos.z);
        this.transform.localScale = new Vector3(currScale.x, newHeight, currScale.z);
        if (saveNewHeight)
        {
            savedHeight = newHeight;
            savedYPos = this.transform.position.y;
        }

    }

    public override void ReturnWallToSavedHeight()
    {
        Vector3 currPos = this.transform.position;
        Vector3 currScale = this.transform.localScale;
        transform.position = new Vector3(currPos.x, savedYPos, currPos.z);
        this.transform.localScale = new Vector3(currScale.x, savedHeight, currScale.z);
    }

    public override Vector2 CalculateStartPoint()
    {
        float wallWidth = this.transform.localScale.x;
        // Example: position (4, y, 0), width 6 and right (1,0,0) give a start of (1,0) and an end
        // of (7,0).
        Vector3 startPos = this.transform.position - wallWidth * this.transform.right/2;
        return new Vector2(startPos.x, startPos.z);
    }

    public override Vector2 CalculateEndPoint()
    {
        float wallWidth = this.transform.localScale.x;
        Vector3 endPos = this.transform.position + wallWidth * this.transform.right/2;
        return new Vector2(endPos.x, endPos.z);
    }

    public override void UpdateRotationFromStartAndEnd(Vector2 start, Vector2 end)
    {
        float height = this.transform.position.y;
        float width = (end - start).magnitude;
        this.transform.localScale = new Vector3(width, this.transform.localScale.y, this.transform.localScale.z);
        Vector3 start3 = new Vector3(start.x, height, start.y);
        Vector3 end3 = new Vector3(end.x, height, end.y);
        this.transform.position = (start3 + end3)/2;
        // Right points from end to start, so CalculateStartPoint afterwards returns the given end.
        // For example, start (0,0) and end (4,0) give centre (2,0), width 4 and right (-1,0,0).
        this.transform.right = -1.0f* (end3 - start3).normalized;
        // Rotating the wall changes its forward axis, so the plane must be recomputed.
        UpdateNormal();
    }

    public override void SetTabCItem(SpeakerTableTabCItem itemToAssign)
    {
        tabCItem = itemToAssign;
    }

    public override void UpdateTabC()
    {
        tabCItem.UpdateEntry();
    }

}
