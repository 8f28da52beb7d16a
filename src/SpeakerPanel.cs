using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector panel for one placed speaker: every edit is pushed straight to the referenced
/// PointSource as it happens, and OK and close both just hide the panel.
/// </summary>
public class SpeakerPanel : MonoBehaviour
{
    [Header("Important Shit")]
    public float inc_dec_amt_vol = 0f;
    public float inc_dec_amt_pos_small = 0f;
    public float inc_dec_amt_pos_large = 0f;
    public float inc_dec_amt_delay = 0f;
    public string float_precision;



    // References to different components
    [Header ("ScriptReferences")]
    [SerializeField] private TMP_InputField speakerNameField;
    [SerializeField] private SpeakerSelectDropdown speakerSelectDropdown;

    [SerializeField] private IncDecFieldWide xPosPField;
    [SerializeField] private IncDecFieldWide yPosPField;
    [SerializeField] private IncDecFieldWide zPosPField;
    [SerializeField] private IncDecFieldWide delayPField;
    [SerializeField] private IncDecFieldWide volumePField;

    [SerializeField] private Button deleteButton;
    [SerializeField] private Button okButton;
    [SerializeField] private Button closeButton;
    
    // Dropdown menu
    [SerializeField] private TMP_Dropdown groupDropdown;
     
    // This will be a drop-dwon list of the audio presets available based on the model it was built from
    // Those presets will need to be able to get passed into the PointSource
    [SerializeField] private TMP_Dropdown presetDropdown;

    // Flipper toggels
    [SerializeField] private Toggle phaseInvertToggle;
    [SerializeField] private Toggle muteToggle;

    private PointSource speakerReferenced; // A pointsource for the spekaer we are referencing
    
    private void Awake()
    {
        // Add a listener to the speaker name field to catch when it is done being edited
        speakerNameField.onEndEdit.AddListener(a => OnSpeakerNameFieldEndEdit(speakerNameField));

        // Add a listenter to the various input fields to catch when they've been updated
        xPosPField.OnValueChanged.AddListener(UpdateSpeakerPos);
        yPosPField.OnValueChanged.AddListener(UpdateSpeakerPos);
        zPosPField.OnValueChanged.AddListener(UpdateSpeakerPos);
        volumePField.OnValueChanged.AddListener(OnVolumeChanged);
        delayPField.OnValueChanged.AddListener(OnDelayChanged);

        // Listener for the mute and flip buttons
        muteToggle.onValueChanged.AddListener(a => OnMuteButtonChanged(muteToggle));
        phaseInvertToggle.onValueChanged.AddListener(a => OnPhaseButtonChanged(phaseInvertToggle));

        // Listeners for the close and delete buttons
        deleteButton.onClick.AddListener(OnDeleteSpeakerButtonPress);
        closeButton.onClick.AddListener(OnCloseWindow);
        okButton.onClick.AddListener(OnCloseWindow);

        // This listener is for the dropdown presets
        presetDropdown.onValueChanged.AddListener(onNewValue => PresetDropdownValueChanged(presetDropdown));
    }

    /// <summary>
    /// Preset index is the dropdown index, so it only lines up while the options were built by
    /// UpdatePresetList for this speaker's model.
    /// </summary>
    private void PresetDropdownValueChanged(TMP_Dropdown change)
    {
        // No null check here, unlike the other handlers, so this needs a speaker to have been set
        // first.
        speakerReferenced.SetPreset(change.value);
        Debug.Log("Changing preset to " + change.value);
    }

    public void OnDeleteSpeakerButtonPress()
    {
        // Deletion goes out by speaker number through the global event; this panel does not close
        // itself or drop its reference afterwards.
        GlobalEventManager.onTriggerSpeakerDeleteFromUIDelegate?.Invoke(speakerReferenced.GetSpeakerNum());
    }

    public void OnCloseWindow()
    {
        // I think turning off this game object is all we need to do
        GlobalEventManager.onSpeakerWallEditMenuClose?.Invoke();
        this.gameObject.SetActive(false);
    }

    public void OnSpeakerNameFieldEndEdit(TMP_InputField nameField)
    {
        OnSpeakerNameChange();
    }

    public void OnSpeakerNameChange()
    {
        // Unlike the other handlers this one has no null check, so ending an edit needs a
        // referenced speaker.
        speakerReferenced.OnNameChange(speakerNameField.text);
    }

    public void OnMuteButtonChanged(Toggle change)
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.OnMute(muteToggle.isOn);
        }
    }

    public void OnPhaseButtonChanged(Toggle change)
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.OnPhaseChange(phaseInvertToggle.isOn);
        }
    }

    // Takes the value and sets that speaker's volume.
    public void OnVolumeChanged(float newVol)
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.SetVolume(newVol);
        }
        
    }

    public void OnDelayChanged(float newDelay)
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.SetDelay(newDelay);
        }
    }

    // "unsused" will eventually refer to the location we're updating
    public void UpdateSpeakerPos(float unused)
    {
        // Every handler that touches the speaker checks for null first, because fields can fire
        // before SetReferencedSpeaker has been called.
        if (speakerReferenced!= null)
        {
            // Updates the virtual speaker and then updates the speaker itself
            Vector3 newGhostPos = new Vector3(xPosPField.GetVal(), zPosPField.GetVal(), yPosPField.GetVal());
            // The position is rebuilt from all three fields, so a change to one axis also rewrites
            // the other two from what the fields currently show.
            speakerReferenced.gameObject.transform.position = newGhostPos;
        }
    }

    /// <summary>
    /// Must be called before UpdateEntry; it also points the model dropdown at this speaker's
    /// number.
    /// </summary>
    public void SetReferencedSpeaker(PointSource speakerToReference)
    {
        speakerReferenced = speakerToReference;
        speakerSelectDropdown.SetSpeakerToChange(speakerReferenced.GetSpeakerNum());
    }



    /// <summary>
    /// Rebuilds the preset options from the list stored for the speaker's current model, in list
    /// order, so option index i is preset i of that model.
    /// </summary>
    public void UpdatePresetList() 
    {
        // This sets the dropdown to the correct value in case of choices being limited by model

        // Clear the options
        presetDropdown.ClearOptions();

        // Create an empty list of options
        List<TMP_Dropdown.OptionData> optionList = new List<TMP_Dropdown.OptionData>();

        // The speaker's model has to be a key in modelToModels, or this lookup throws.
        List<SpeakerPresetSO> presetList = SpeakerPartSelector.SharedInstance.modelToModels[speakerReferenced.GetSpeakerModel()].presetList;

        for (int i = 0; i < presetList.Count; i++) 
        {
            optionList.Add(new TMP_Dropdown.OptionData(presetList[i].presetName));
        }

        presetDropdown.AddOptions(optionList);

    }

    /// <summary>
    /// Copies the speaker's state into the panel; call it after SetReferencedSpeaker and whenever
    /// the speaker changes elsewhere.
    /// </summary>
    public void UpdateEntry()
    {
        if (speakerReferenced != null)
        {
            speakerNameField.text = speakerReferenced.speakerName;
            speakerSelectDropdown.UpdateUINoNotify(speakerReferenced.GetSpeakerModel());

            Vector3 speakerPos = speakerReferenced.gameObject.transform.position;
            xPosPField.SetValFromNumber(speakerPos.x);
            // World Z is shown in the Y field and world Y in the Z field, the same mapping that
            // UpdateSpeakerPos reverses.
            yPosPField.SetValFromNumber(speakerPos.z);
            zPosPField.SetValFromNumber(speakerPos.y);

            // Options are rebuilt before the value is set, so the stored preset index is read
            // against this model's list.
            UpdatePresetList();

            // Setting the value fires the dropdown listener, which applies the same preset back to
            // the speaker.
            presetDropdown.value = speakerReferenced.GetPreset();

            muteToggle.isOn = speakerReferenced.muted;
            phaseInvertToggle.isOn = speakerReferenced.phaseInverted;

            // float_precision is a standard .NET format string, such as "F2" turning 3.14159 into
            // "3.14".
            delayPField.SetText(speakerReferenced.DelayVal.ToString(float_precision));
            volumePField.SetText(speakerReferenced.volume.ToString(float_precision));
        }
        else
        {
            Debug.LogError("Panel not referencing a speaker");
        }
    }
}
