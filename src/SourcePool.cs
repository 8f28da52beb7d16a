/*
 * Owns a fixed pool of PointSource speakers, each with a tab A and a tab B table row, and treats a
 * speaker's active state as whether it is placed in the scene. Start fills the pool, places one
 * default speaker and subscribes to global events for table refreshes, deletion and reset.
 * Deleting only deactivates, so speakers and their rows are reused. UpdateSpeakerModel uses the
 * speaker ID as a list index, which works because each speaker's list index equals the number
 * given to SetSpeakerNum.
 */
using System.Collections.Generic;
using UnityEngine;

public class SourcePool : MonoBehaviour
{
    //make static 'this'
    public static SourcePool sharedInstance;
    
    //make serialized list of gameobjects
    public List<PointSource> pooledObjects;

    //make serialized gameobject
    public PointSource objectToPool;

    public SpeakerTableTabAItem tabAItem;
    public SpeakerTableTabBItem tabBItem;

    [SerializeField] Transform tabAParent;
    [SerializeField] Transform tabBParent;


    //make count of # objects of this gameobject to pool
    public int amountToPool;  //set # in inspector

    //make serialized gameobject for speaker model
    public Transform subParent;

    //make serialized gamobject for ghost sub
    [SerializeField] public PointSource ghostSub;

    private void Awake()
    {
        // The list is created here, before any Start runs, so it already exists before the pool is
        // filled.
        sharedInstance = this;

        //Make our list / init
        pooledObjects = new List<PointSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        //Instantiate our gameobject
        //repeat amountToPool times
        for (int i = 0; i < amountToPool; i++)
        {
            //Create new speaker
            PointSource newSpeaker = Instantiate(objectToPool);
            // The number matches the list index, which UpdateSpeakerModel uses as speakerID.
            newSpeaker.SetSpeakerNum(i);
            // Every speaker starts as SSP118, set without updating its frequency response. The
            // changeSpeakerModel subscription below is added once per speaker, so each event calls
            // UpdateSpeakerModel amountToPool times; the repeat calls exit early because the model
            // already matches.
            newSpeaker.SetSpeakerModelNoUpdateFR(SpeakerModel.SSP118);

            //Listen for changes in the speaker model
            GlobalEventManager.changeSpeakerModel += UpdateSpeakerModel;


            //Make our tabA for this speaker
            SpeakerTableTabAItem newTabA = Instantiate(tabAItem, tabAParent);
            newTabA.SetReferencedSpeaker(newSpeaker);
            // The row and the speaker reference each other, so table updates can go through the
            // speaker.
            newSpeaker.SetTabA(newTabA);

            //Make our tabB for this speaker
            SpeakerTableTabBItem newTabB = Instantiate(tabBItem, tabBParent);
            newTabB.SetReferencedSpeaker(newSpeaker);

            newSpeaker.SetTabB(newTabB);

            //Make it inactive by default
            newSpeaker.gameObject.SetActive(false);

            pooledObjects.Add(newSpeaker);
        }

        // Runs after the pool is filled, so on a fresh start it claims index 0.
        DefaultSetup();

        // Listeners
        GlobalEventManager.updateAllTabAs += UpdateAllTabAs;
        GlobalEventManager.updateAllTabBs += UpdateAllTabBs;

        GlobalEventManager.updateSpeakerTable += UpdateSpeakerTable;

        GlobalEventManager.deleteAllSources += DeleteAll;
        GlobalEventManager.deleteEverything += DeleteAll;

        GlobalEventManager.triggerReset += OnReset;
    }

    //make function for getting inactive object
    public PointSource GetPooledObject()
    {
        //loop through gameObjectsList
        for (int i = 0; i < amountToPool; i++)
        {
            //if go is inactive
            if(!pooledObjects[i].gameObject.activeInHierarchy)
            {
                // return that gameObject 
                return pooledObjects[i];
            }
        }
        // Returns null when every speaker is active. DefaultSetup uses the result without a check,
        // so it needs amountToPool to be at least one.
        Debug.LogError("Trying to create more than " + amountToPool.ToString() + " objects!");
        return null;
    }

    public int NumActive()
    {
        int activeCount = 0;
        for(int i = 0; i < amountToPool; i++)
        {
            // Speakers are created without a parent, so activeSelf here agrees with the
            // activeInHierarchy test in GetPooledObject.
            if (pooledObjects[i].gameObject.activeSelf) {
                activeCount++;
            }
        }
        return activeCount;
    }

    public void DeleteAll()
    {
        Debug.Log("Deleting all sources");
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledObjects[i].gameObject.activeSelf)
            {
                // Deactivation returns the speaker to the pool; its model, number and table rows
                // stay attached.
                pooledObjects[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnReset()
    {
        DeleteAll();
        // Leaves exactly one active speaker, the default one.
        DefaultSetup();
    }

    public void DefaultSetup()
    {
        Debug.Log("Setting scene to default");
        Component newSpeaker = GetPooledObject();
        newSpeaker.gameObject.SetActive(true);
        // Places the default speaker at world position (5, 0, 15) in GroundStack mode.
        newSpeaker.gameObject.transform.position = new Vector3(5.0f, 0.0f, 15.0f);
        newSpeaker.gameObject.GetComponent<PointSource>().SetSubMode(SubMode.GroundStack);
    }

    //Update the model type for a speaker
    //Pass in a speakerID of -1 for the ghost sub
    public void UpdateSpeakerModel(int speakerID, SpeakerModel newModel, Mesh newMesh)
    {

        // Any speakerID of zero or more is used directly as a list index, so it must be below
        // amountToPool.
        if (speakerID >= 0)
        {
            //if the model is unchanged, don't update
            if(pooledObjects[speakerID].GetSpeakerModel() == newModel)
            {
                Debug.Log("No need to change the mesh of speaker " + speakerID.ToString());
                return;
            }

            Debug.Log("Changing mesh of speaker " + speakerID.ToString());
            //Update our model
            pooledObjects[speakerID].SetSpeakerModel(newModel);
            //Update our own internal stuff
            pooledObjects[speakerID].SetMesh(newMesh);
            // The box dimensions are recomputed after the new mesh is set.
            pooledObjects[speakerID].UpdateBoxDims();
        }
        else if (speakerID == -1)
        {
            Debug.Log("Changing Ghost Sub Model");
            //Update our model
            ghostSub.SetSpeakerModel(newModel);
            //Update our own interal stuff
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
                // Rows of inactive speakers are left as they are; ForceUpdateAllTabs below
                // refreshes every row regardless of state.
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

    public void ForceUpdateAllTabs()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            pooledObjects[i].UpdateTabA();
            pooledObjects[i].UpdateTabB();
        }
    }

    public void TurnOnGhostSub()
    {
        // Only activates the ghost sub; its model is whatever UpdateSpeakerModel last set through
        // ID -1.
        ghostSub.gameObject.SetActive(true);
    }

    public SpeakerModel GetCurrentGhostSubModel()
    {
        return ghostSub.GetSpeakerModel();
    }
}
