using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Pool of subwoofer sources, each paired with one row in Table A and one in Table B that follow
/// the speaker's active state.
/// </summary>
public class SourcePool : MonoBehaviour
{
    public static SourcePool sharedInstance;
    public List<PointSource> pooledObjects;
    public PointSource objectToPool;
    public SpeakerTableTabAItem tabAItem;
    public SpeakerTableTabBItem tabBItem;
    [SerializeField] private Transform tabAParent;
    [SerializeField] private Transform tabBParent;

    public int amountToPool;
    public Transform subParent;
    [SerializeField] public PointSource ghostSub;

    void Awake()
    {
        // Last instance to wake becomes the shared one, so keep only one in the scene.
        sharedInstance = this;
        pooledObjects = new List<PointSource>();
    }

    void Start()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            // Pool slots are numbered by index, so a speaker number is also its index into
            // pooledObjects.
            PointSource point = Instantiate(objectToPool);
            point.SetSpeakerNum(i);
            // The frequency response is not built here because the instance's Start has not yet
            // run.
            point.SetSpeakerModelNoUpdateFR(SpeakerModel.SSP118);  // Set to Default to start
            // This subscribes once per pooled object, so UpdateSpeakerModel runs amountToPool
            // times per event.
            GlobalEventManager.changeSpeakerModel += UpdateSpeakerModel;
            SpeakerTableTabAItem newItem = Instantiate(tabAItem, tabAParent);
            newItem.SetReferencedSpeaker(point);
            point.SetTabA(newItem);
            SpeakerTableTabBItem newItemB = Instantiate(tabBItem, tabBParent);
            newItemB.SetReferencedSpeaker(point);
            point.SetTabB(newItemB);
            // Deactivating also hides both table rows through PointSource.OnDisable.
            point.gameObject.SetActive(false);
            pooledObjects.Add(point);
        }
        // Just the ground sub, nothing else
        DefaultSetup();

        GlobalEventManager.updateAllTabAs += UpdateAllTabAs;
        GlobalEventManager.updateAllTabBs += UpdateAllTabBs;
        GlobalEventManager.updateSpeakerTable += UpdateSpeakerTable;
        GlobalEventManager.deleteAllSources += DeleteAll;
        GlobalEventManager.deleteEverything += DeleteAll;
        GlobalEventManager.triggerReset += OnReset;
    }

    public PointSource GetPooledObject()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            // The first inactive slot is reused, so the lowest free speaker number is handed out
            // first.
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        Debug.LogError("Trying to create more than " + amountToPool.ToString() + " objects!");
        // Callers must handle null when every slot is active.
        return null;
    }

    public int NumActive()
    {
        int count = 0;
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    public void DeleteAll()
    {
        Debug.Log("Deleting all sources");
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                // Pooled objects are only deactivated, never destroyed, so their settings carry
                // over when a slot is reused.
                pooledObjects[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnReset()
    {
        DeleteAll();
        // Deleting first frees slot 0, so the default sub lands in it.
        DefaultSetup();
    }

    public void DefaultSetup()
    {
        Debug.Log("Setting scene to default");
        PointSource subSource = GetPooledObject();
        subSource.gameObject.SetActive(true);
        subSource.gameObject.transform.position = new Vector3(5f, 0.0f, 15.0f);
        // This is GetComponent on the component's own object, so it is the same PointSource as
        // subSource.
        subSource.gameObject.GetComponent<PointSource>().SetSubMode(SubMode.GroundStack);
    }

    public void UpdateSpeakerModel(int speakerID, SpeakerModel newModel, Mesh newMesh)
    {
        // Zero and above index pooledObjects directly, so an ID at or past amountToPool throws.
        if (speakerID >= 0)
        {
            // An unchanged model skips the mesh swap and the response rebuild.
            if (pooledObjects[speakerID].GetSpeakerModel() == newModel)
            {
                Debug.Log("No need to change the mesh of speaker " + speakerID.ToString());
            }
            else
            {
                Debug.Log("Changing mesh of speaker " + speakerID.ToString());
                pooledObjects[speakerID].SetSpeakerModel(newModel);  // Sets things like the FrequencyResponse based on the new model
                pooledObjects[speakerID].SetMesh(newMesh);
                pooledObjects[speakerID].UpdateBoxDims();
            }
        }
        else if (speakerID == -1)   // Ground sub
        {
            Debug.Log("Changing Ghost Sub Model");
            ghostSub.SetSpeakerModel(newModel);
            ghostSub.SetMesh(newMesh);
            ghostSub.UpdateBoxDims();
        }
        else
        {
            Debug.LogError("Invalid Sub ID");
        }
    }

    public void UpdateAllTabAs()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                pooledObjects[i].UpdateTabA();
            }
        }
    }

    public void UpdateAllTabBs()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                pooledObjects[i].UpdateTabB();
            }
        }
    }

    public void UpdateSpeakerTable()
    {
        UpdateAllTabAs();
        UpdateAllTabBs();
    }

    // Don't check if the pooledObject is active, and also call both Update Function
    // This function exists to ensure that every update function was called
    public void ForceUpdateAllTabs()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            // A row is refreshed for an inactive slot too, which covers rows left stale while
            // hidden.
            pooledObjects[i].UpdateTabA();
            pooledObjects[i].UpdateTabB();
        }
    }

    public void TurnOnGhostSub()
    {
        this.ghostSub.gameObject.SetActive(true);
    }

    public SpeakerModel GetCurrentGhostSubModel()
    {
        return ghostSub.GetSpeakerModel();
    }
}
