/*
 * Holds every room surface in one fixed list: index 0 is the floor, indices 1 to amountToPool-2
 * are walls instantiated in Start, and the last index is the roof. Each wall gets a table row
 * under tabCParent and its slot number, and it starts inactive. Placing a wall means activating a
 * free slot, and removing it means deactivating the slot. Global events drive roof toggling,
 * reset, deletion and table refresh. While the roof is on, walls are stretched to its height
 * without saving, and turning it off restores each wall's saved height.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SurfacePool : MonoBehaviour
{
    public static SurfacePool sharedInstance;
    public List<Surface> pooledObjects;
    public Surface objectToPool;
    /// <summary>
    /// With amountToPool = 10 the list holds the floor, eight walls at indices 1 to 8 and the roof
    /// at index 9.
    /// </summary>
    public int amountToPool;   // This and a pool size of 2 for the specialized floor and roof
    [Header("Roof Settings")]
    public Roof roof;
    [Header("Floor Settings")]
    public SurfaceFloor floor;
    public bool floorOn;
    [Header("UI Linkage")]
    [SerializeField] private Transform tabCParent;
    public SpeakerTableTabCItem tabCItem;

    void Awake()
    {
        sharedInstance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        pooledObjects = new List<Surface>();
        // The floor must be added first so that index 0 and the wall range starting at 1 line up.
        pooledObjects.Add((Surface)floor);
        pooledObjects[0].gameObject.SetActive(true);
        floorOn = true;
        // Populate Walls and Set to Inactive
        for (int i = 1; i < amountToPool - 1; i++)
        {
            Surface s = Instantiate(objectToPool);
            // Linking the row and the wall both ways lets Wall show and hide its row as the wall
            // is enabled and disabled.
            SpeakerTableTabCItem newItemC = Instantiate(tabCItem, tabCParent);
            newItemC.SetReferencedSurface(s);
            s.SetTabCItem(newItemC);
            s.SetWallNum(i);
            // Deactivation marks the slot free for GetPooledObject and hides its table row through
            // Wall.OnDisable.
            s.gameObject.SetActive(false);
            pooledObjects.Add(s);
        }
        pooledObjects.Add((Surface)roof);
        // This runs before the roof is deactivated, so if the roof starts out active in the scene
        // the walls are matched to it once.
        SetRoofHeight(DefaultSettings.sharedInstance.defaultRoofHeightMeters);
        roof.gameObject.SetActive(false);
        GlobalEventManager.roofSetActive += EnableRoof;
        GlobalEventManager.triggerReset += OnReset;
        GlobalEventManager.deleteEverything += DeleteAll;
        GlobalEventManager.deleteAllWalls += DeleteAll;
        GlobalEventManager.updateAllTabCs += UpdateAllTabCs;
        DefaultSetup();
    }

    public Surface GetPooledObject()
    {
        // Returns the lowest-index inactive wall, or null once every wall slot is in use. The
        // floor and the roof are never handed out.
        for (int i = 1; i < amountToPool - 1; i++)
        {
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        Debug.Log("Trying to create more than " + amountToPool.ToString() + " objects!");
        return null;
    }

    public int NumActive()
    {
        int count = 0;
        // The count includes the floor and the roof, so with only the floor on and one wall placed
        // the result is 2.
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    public void OnReset()
    {
        DeleteAll();
        DefaultSetup();
    }

    public void DeleteAll()
    {
        Debug.Log("Deleting all surfaces!");
        // Don't delete the floor or the roof
        for (int i = 1; i < amountToPool - 1; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                pooledObjects[i].gameObject.SetActive(false);
            }
        }
    }

    public void DefaultSetup()
    {
        Debug.Log("Setting sources to default");
        // Don't Touch anything else
        Surface floor = GetPooledObject();
        floor.gameObject.SetActive(true);
        float halfHeight = floor.gameObject.transform.localScale.y / 2;
        floor.gameObject.transform.position = new Vector3(5f, halfHeight, 20f);
    }

    public Roof GetRoof()
    {
        // The cast works because the last slot holds the Roof added in Start.
        return (Roof)pooledObjects[amountToPool-1];
    }

    public void EnableRoof(bool newRoofState)
    {
        if (newRoofState)
        {
            TurnRoofOn();
            WallsMatchRoofHeight();
        }
        else
        {
            TurnRoofOff();
            ReturnToSavedHeight();
        }
    }

    public void TurnRoofOn()
    {
        pooledObjects[amountToPool - 1].gameObject.SetActive(true);
    }

    public void TurnRoofOff()
    {
        pooledObjects[amountToPool - 1].gameObject.SetActive(false);
    }

    public bool IsRoofOn()
    {
        return pooledObjects[amountToPool - 1].gameObject.activeSelf;
    }

    public float GetRoofHeight()
    {
        return roof.GetHeight();
    }

    public void SetRoofHeight(float newHeight)
    {
        roof.SetHeight(newHeight);
        if (IsRoofOn())
        {
            // Fix Wall heights because the roof height was changed
            WallsMatchRoofHeight();
        }
    }

    public void AdjustRoofDims(Vector2 centerPoint, float newH, float newWidth, float newDepth)
    {
        // The Vector2's y becomes world z. Width and depth are replaced, but the roof's thickness
        // scale is kept.
        roof.gameObject.transform.position = new Vector3(centerPoint.x, newH, centerPoint.y);
        Vector3 currScale = roof.gameObject.transform.localScale;
        roof.gameObject.transform.localScale = new Vector3(newWidth, currScale.y, newDepth);
    }

    public void SetRoofWidth(float newWidth)
    {
        Vector3 currScale = roof.gameObject.transform.localScale;
        roof.gameObject.transform.localScale = new Vector3(newWidth, currScale.y, currScale.z);
    }

    public void SetRoofDepth(float newDepth)
    {
        Vector3 currScale = roof.gameObject.transform.localScale;
        roof.gameObject.transform.localScale = new Vector3(currScale.x, currScale.y, newDepth);
    }

    public void TurnFloorOn()
    {
        pooledObjects[0].gameObject.SetActive(true);
        floorOn = true;
    }

    public void TurnFloorOff()
    {
        pooledObjects[0].gameObject.SetActive(false);
        floorOn = false;
    }

    public void WallsMatchRoofHeight()
    {
        float roofHeight = pooledObjects[amountToPool - 1].gameObject.transform.position.y;
        for (int i = 1; i < amountToPool - 1; i++)
        {
            // Every wall slot is adjusted, active or not, and saveNewHeight is false so that
            // ReturnToSavedHeight can undo the change.
            pooledObjects[i].AdjustWallHeight(roofHeight, false);   // Not saving new heights while the roof is matching walls
        }
    }

    public void ReturnToSavedHeight()
    {
        // Calls ReturnWallToSavedHeight to all the walls so the heights are correct when the roof turns off
        for (int i = 1; i < amountToPool - 1; i++)
        {
            pooledObjects[i].ReturnWallToSavedHeight();
        }
    }

    public void UpdateAllTabCs()
    {
        for (int i = 1; i < amountToPool - 1; i++)
        {
            // Only active walls refresh, since inactive walls have their rows hidden.
            if (pooledObjects[i].gameObject.activeSelf)
            {
                pooledObjects[i].UpdateTabC();
            }
        }
    }
}
