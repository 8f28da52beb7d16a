using UnityEngine;


/// <summary>
/// A subwoofer modelled as a point source. Its complex frequency response is rebuilt whenever
/// volume, model or preset changes.
/// </summary>
public class PointSource : MonoBehaviour
{    
    [Header("Renderer Settings")]
    [SerializeField] Material defaultMat, mutedMaterial, unmutedMaterial, toDeleteMaterial;
    [SerializeField] Renderer sourceRenderer;
    [SerializeField] BoxCollider boxCollider;
    
    public struct SourceCalcStruct
    {
        public ComplexVec freqResp;
        public Vector3 acousticCenter;
        public float delayVal;
    };
    [Header("Frequency Response Settings")]
    SourceCalcStruct sourceCalcStruct;
    public ComplexVec freqRespDefault;
    public float boxDepth, boxHeight;
    public string speakerName;

    int speakerNum;
    public bool phaseInverted, muted;
    public float volume;
    SubMode subMode;
    int currentPreset;
    public SpeakerModel currentModelEnum;
    public ComplexVec FreqResp
    {
        get
        {
            return sourceCalcStruct.freqResp;
        }
    }
    public float DelayVal
    {
        get
        {
            return sourceCalcStruct.delayVal;
        }
        set
        {
            sourceCalcStruct.delayVal = value;
        }
    }
    public string groupName;
    MeshFilter meshFilter;
    SpeakerTableTabAItem tabAItem;
    SpeakerTableTabBItem tabBItem;

    void Awake()
    {
        // This must run in Awake, so the pool can call setters before Start runs.
        SourceInit();
        Debug.Log(sourceCalcStruct.acousticCenter);
    }
    void Start()
    {
        // This runs after the pool has set the model in Start, so the chosen model is applied.
        UpdateFreqResp();   // Default to normal sub
        // The subscription is added for each instance and removed when it is destroyed.
        GlobalEventManager.OnFreqsChanged += UpdateFreqResp;
    }

    void OnDestroy()
    {
        GlobalEventManager.OnFreqsChanged -= UpdateFreqResp;
    }

    void OnDisable()  // For TableItem
    {
        // the if statements are in place for groundSub, which does not get assigned at all
        // Cannot delete object without this for some reason, so add a statement confirming it's null
        if (tabAItem != null)
        {
            tabAItem.gameObject.SetActive(false);
        }
        if (tabBItem != null)
        {
            tabBItem.gameObject.SetActive(false);
        }
    }
    void OnEnable()  // For TableItem
    {
        if (tabAItem != null)
        {
            tabAItem.gameObject.SetActive(true);
        }
        if (tabBItem != null)
        {
            tabBItem.gameObject.SetActive(true);
        }
    }

    public int GetSpeakerNum()
    {
        return speakerNum;
    }

    public void SetSpeakerNum(int speakerNumToSet)
    {
        speakerNum = speakerNumToSet;
    }

    public void SetSpeakerModel(SpeakerModel newModel)
    {
        currentModelEnum = newModel;
        UpdateFreqResp();
    }

    public void SetSpeakerModelNoUpdateFR(SpeakerModel newModel)
    {
        // Really only used in the Setup, when speaker changes are happening when the FreqResp for a point source hasn't been fully set up yet
        currentModelEnum = newModel;
    }

    public SpeakerModel GetSpeakerModel()
    {
        return currentModelEnum;
    }

    protected void SourceInit()
    {
        gameObject.tag = "Source";
        // The ones vector is sized to the current frequency count, so its length matches the
        // crossover response it multiplies.
        freqRespDefault = ComplexVec.Ones(PlayerPreferences.sharedInstance.NumFreqs);
        currentPreset = 0;
        muted = false;
        phaseInverted = false;
        volume = 1.0f;
        speakerName = Constants.DEFAULT_SUB_NAME;
        subMode = SubMode.None;
        UpdateBoxDims();
        meshFilter = GetComponent<MeshFilter>();
        sourceCalcStruct = new SourceCalcStruct();
        sourceCalcStruct.delayVal = 0.0f;
        // This is built without the volume and SPL scaling until UpdateFreqResp runs.
        sourceCalcStruct.freqResp = freqRespDefault * SpeakerPartSelector.SharedInstance.GetFullFR(currentModelEnum, currentPreset);
        sourceCalcStruct.acousticCenter = this.transform.position;
    }

    public void UpdateBoxDims()
    {
        Vector3 colliderDims = boxCollider.size;
        boxHeight = colliderDims.y;
        // The value stored is half the depth, because FixPosition moves the source back by that
        // amount.
        boxDepth = colliderDims.z / 2.0f;  // Half depth length, since the FixPosition function just moves it this much
    }

    public float GetBoxH()
    {
        return boxHeight;
    }

    public float GetBoxD()
    {
        return boxDepth;
    }

    public void FixPosition(float direction=1.0f)
    {
        // Updates the position so that it's no embedded in walls
        transform.position -= direction * boxDepth * transform.right;      // Temporary fix
        // The acoustic center moves only here and in SourceInit.
        sourceCalcStruct.acousticCenter = this.transform.position;
    }

    public void UpdateDefaultFreqResp()
    {
        // This is rebuilt each time so that a change in NumFreqs resizes the vector.
        freqRespDefault = ComplexVec.Ones(PlayerPreferences.sharedInstance.NumFreqs);
    }

    public void UpdateFreqResp()
    {
        float speakerMaxSPL = SpeakerPartSelector.SharedInstance.GetMaxSPL(currentModelEnum);
        // This converts dB to a linear amplitude. For example, 120 dB gives 10^6.
        float maxSPLVal = Mathf.Pow(10, speakerMaxSPL / 20);
        ComplexVec fullFR = SpeakerPartSelector.SharedInstance.GetFullFR(currentModelEnum, currentPreset);

        // Default should be all 1's complex, to make sure absolutely 0 response is possible when muted
        UpdateDefaultFreqResp();
        // Phase inversion is applied in the calculation; a muted speaker stays at zero.
        sourceCalcStruct.freqResp = (muted ? 0f : volume * maxSPLVal) * freqRespDefault * fullFR;

    }

    public void SetVolume(float vol)
    {
        volume = vol;
        UpdateFreqResp();
    }

    // Function to update delay, currently only used for the ground sub
    public void SetDelay(float newDelay)
    {
        // The delay is stored outside the frequency response, so changing it does not rebuild the
        // response.
        sourceCalcStruct.delayVal = newDelay;
    }

    public void OnMute(bool muteState)
    {
        muted = muteState;
        if (muteState)
        {
            // Zeros replace the response, which is why the default vector is separate from it.
            sourceCalcStruct.freqResp = ComplexVec.Zeros(PlayerPreferences.sharedInstance.NumFreqs);
        }
        else
        {
            // In this call, muted = false, so it won't factor into Frequency Response
            UpdateFreqResp();
        }
    }

    public void SetMesh(Mesh newMesh)
    {
        meshFilter.mesh = newMesh;
    }

    public Mesh GetMesh()
    {
        return meshFilter.mesh;
    }

    public void ToggleMute()
    {
        if (muted)
        {
            OnMute(false);
        }
        else
        {
            OnMute(true);
        }
    }

    public void OnPhaseChange(bool phaseState)
    {
        phaseInverted = phaseState;
        // phaseInverted is not used in UpdateFreqResp, so this call only rebuilds the response.
        UpdateFreqResp();
    }

    public bool IsMuted()
    {
        return muted;
    }

    public int GetPreset()
    {
        return currentPreset;
    }

    public void SetPreset(int newPreset)
    {
        currentPreset = newPreset;
        // The preset index must be within the model's presetList, or the lookup throws.
        UpdateFreqResp();
    }

    public void OnNameChange(string newName)
    {
        speakerName = newName;
        UpdateTabA();
        UpdateTabB();
    }

    public void SetToDefaultMaterial()
    {
        sourceRenderer.material = defaultMat;
    }

    public void SetToDeleteMaterial()
    {
        sourceRenderer.material = toDeleteMaterial;
    }

    public void MaterialMatchMuteState()
    {
        if (this.muted)
        {
            sourceRenderer.material = mutedMaterial;
        }
        else
        {
            sourceRenderer.material = unmutedMaterial;
        }
    }

    public SubMode GetSubMode()
    {
        return subMode;
    }

    public void SetSubMode(SubMode newSubMode)
    {
        subMode = newSubMode;
    }

    public void OnPlace()
    {
        gameObject.SetActive(true);
        SetToDefaultMaterial();
    }

    public void SetTabA(SpeakerTableTabAItem item)
    {
        tabAItem = item;
    }

    public void SetTabB(SpeakerTableTabBItem item)
    {
        tabBItem = item;
    }

    public void UpdateTabA()
    {
        if (tabAItem != null)
        {
            tabAItem.UpdateEntry();
        }
        else
        {
            Debug.LogError("Trying to update a tab in Table A with no referenced entry.  You should not be seeing this, so check and make sure Tab A's entries are set correctly");
        }
    }

    public void UpdateTabB()
    {
        if (tabBItem != null)
        {
            tabBItem.UpdateEntry();
        }
        else
        {
            Debug.LogError("Trying to update a tab in Table B with no referenced entry.  You should not be seeing this, so check and make sure Tab B's entries are set correctly");
        }
    }

}
