/*
 * Central settings store. Most properties read and write fields of a serialized SaveData
 * component, and setters announce changes through GlobalEventManager events. Any change to the
 * frequency parameters rebuilds FreqsToUse and fires OnFreqsChanged. Saving first lets listeners
 * copy their state into saveData, then writes it as JSON to prefs.txt under persistentDataPath.
 * Loading overwrites saveData from that file, and OnLoadData then rebuilds the frequencies.
 */
using UnityEngine;
using StarterAssets;
using System.IO;

//For handling setting changes and updates
public class PlayerPreferences : MonoBehaviour
{
    [SerializeField] SaveData saveData;

    [field: SerializeField] public string InputPrecision { get; set; }

    /// <summary>
    /// Start fills this with the default width and depth, and each roomDimsChanged event replaces
    /// it.
    /// </summary>
    [field: SerializeField] public Vector2 RoomDimsHxD { get; set; }
    [field: SerializeField] public string VolumeFloatDisplay { get; set; }

    [SerializeField] StarterAssetsInputs player;

    #region Saved Fields
    public bool RotateSubOnPlacement { get { return saveData.rotateSubOnPlacement; } set { saveData.rotateSubOnPlacement = value; } }

    //Plotting Settings
    public float MaxSPLToPlot
    {
        get { return saveData.maxSPLToPlot; }
        set { saveData.maxSPLToPlot = value; }
    }
    public float MinSPLToPlot
    {
        get { return saveData.minSPLToPlot; }
        set { saveData.minSPLToPlot = value; }
    }

    /// <summary>
    /// Derived and not saved: with a max of 100 and a min of 60, the range is 40.
    /// </summary>
    public float SPLRangeToPlot { get { return MaxSPLToPlot - MinSPLToPlot; } }

    public int MIDILowNote
    {
        get { return saveData.midiLowNote; }
        set
        {
            saveData.midiLowNote = value;
            // Each of these setters rebuilds the frequency list and fires OnFreqsChanged, so
            // setting both MIDI bounds triggers two rebuilds.
            UpdateFreqsToUse();
        }
    }

    public int MIDIHighNote
    {
        get { return saveData.midiHighNote; }
        set
        {
            saveData.midiHighNote = value;
            UpdateFreqsToUse();
        }
    }

    //Internal use only, don't need to save
    public float[] FreqsToUse { get; private set; }

    //Just useful to store these since we need them a lot
    public string[] NoteNamesUsed { get { return Constants.GetNoteNames(MIDILowNote, MIDIHighNote); } }

    public int NumFreqs
    {
        get
        {
            // In musical mode the count follows the MIDI range instead of saveData.numFreqs.
            if (PlotMusicalNotes)
            {
                return FreqsToUse.Length;
            }
            else
            {
                return saveData.numFreqs;
            }

        }
        set
        {
            saveData.numFreqs = value;
            UpdateFreqsToUse();
        }
    }

    public float MinFreq
    {
        get
        {
            return saveData.minFreq;
        }
        set
        {
            saveData.minFreq = value;
            UpdateFreqsToUse();
        }
    }

    public float MaxFreq
    {
        get
        {
            return saveData.maxFreq;
        }
        set { saveData.maxFreq = value; UpdateFreqsToUse(); }
    }

    [SerializeField] public float PlotHeight
    {
        get { return saveData.plotHeight; }
        set
        {
            saveData.plotHeight = value;
            GlobalEventManager.OnPlotHeightChanged?.Invoke(value);
        }
    }

    public bool NormalizePlot
    {
        get { return saveData.normalizePlot; }
        set
        {
            saveData.normalizePlot = value;
        }
    }

    public bool PlotMusicalNotes
    {
        get { return saveData.plotMusicalNotes; }
        set { saveData.plotMusicalNotes = value;
            UpdateFreqsToUse();
        }
    }

    public bool ShowSpeakerSelectWhenBuilding { get { return saveData.ShowSpeakerSelectWhenBuilding; } set { saveData.ShowSpeakerSelectWhenBuilding = value; } }
    //General

    //Settings
    public Units DistanceUnits
    {
        get
        {
            return saveData.distanceUnits;
        }
        set
        {
            saveData.distanceUnits = value;
            Debug.Log("Setting to new units " + value.ToString());
            GlobalEventManager.onUnitsChanged?.Invoke();
        }
    }
    public bool IsFullscreen
    {
        get { return saveData.fullscreenOn; }
        set { saveData.fullscreenOn = value; }
    }

    public int NumPlotYLabels { get { return saveData.numPlotYLabels; }
        set
        {
            saveData.numPlotYLabels = value;
            GlobalEventManager.OnNumYLabelsChanged?.Invoke(value);
        }
    }

    public Vector3 PlayerPosition
    {
        // Reads and writes the position of the StarterAssetsInputs object, not of this component's
        // object.
        get { return player.gameObject.transform.position; }
        set
        {
            Debug.Log("Moving player to " + value.ToString());
            // The object is deactivated around the move, so its components are disabled while the
            // position is set and re-enabled afterwards.
            player.gameObject.SetActive(false);
            player.gameObject.transform.position = value;
            player.gameObject.SetActive(true);
        }
    }
    #endregion

    public static PlayerPreferences sharedInstance;
    void Awake()
    {
        sharedInstance = this;
        // Built in Awake so that FreqsToUse exists before other scripts' Start methods read it.
        UpdateFreqsToUse();
    }


    // Start is called before the first frame update
    void Start()
    {
        GlobalEventManager.OnSaveClicked += SavePreferences;
        GlobalEventManager.OnLoadClicked += LoadPreferences;
        GlobalEventManager.roomDimsChanged += RoomsDimUpdated;

        GlobalEventManager.OnLoadData += OnLoadData;

        RoomDimsHxD = new Vector2(DefaultSettings.sharedInstance.defaultRoomWidthMeters, DefaultSettings.sharedInstance.defaultRoomDepthMeters);
    }

    public void SavePreferences()
    {
        // Listeners must write into saveData synchronously, because serialization follows
        // immediately.
        GlobalEventManager.OnSaveData?.Invoke(); //Broadcast our save data signal. Tells listeners to update our saveData.
        string json = JsonUtility.ToJson(saveData); //Dump our saveData into a json
        File.WriteAllText(Application.persistentDataPath + "/prefs.txt", json); //Text file load into prefs.txt
        Debug.Log("Saving to " + Application.persistentDataPath);
    }

    public void LoadPreferences()
    {
        string configFile = Application.persistentDataPath + "/prefs.txt";
        // Nothing is loaded until prefs.txt has been written.
        if (!File.Exists(configFile))
        {
            return;
        }
        string json = File.ReadAllText(configFile);
        // Fields missing from the JSON keep their current values.
        JsonUtility.FromJsonOverwrite(json, saveData);
        GlobalEventManager.OnLoadData?.Invoke();
    }
    

    

    public void OnLoadData()
    {
        UpdateFreqsToUse();
    }

    //User in Teleport
    public void SetPlayerPositionV2(Vector2 newPos)
    {
        Vector3 oldPos = player.gameObject.transform.position;
        // The 2D point maps to world X and Z and keeps the current height, so (3, 7) becomes (3,
        // y, 7).
        this.PlayerPosition = new Vector3(newPos.x, oldPos.y, newPos.y);
    }


    public void RoomsDimUpdated(Vector2 newRoomDims)
    {
        this.RoomDimsHxD = newRoomDims;
    }

    public void UpdateFreqsToUse()
    {
        if (PlotMusicalNotes)
        {
            FreqsToUse = Constants.GetFreqsToUseFromMIDI(this.MIDILowNote, this.MIDIHighNote);
        }
        else
        {
            // This branch reads NumFreqs, which here returns saveData.numFreqs.
            FreqsToUse = Constants.GetFreqsToUseFromFreqParams(MinFreq, MaxFreq, NumFreqs);
        }

        GlobalEventManager.OnFreqsChanged?.Invoke();
    }
}
