using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in table tab B: a speaker's preset, delay, volume and mute setting.
/// </summary>
public class SpeakerTableTabBItem : MonoBehaviour
{
    [Header("Important Shit")]
    public float inc_dec_amt_vol = 0f;
    [Header ("ScriptReferences")]
    [SerializeField] private TMP_InputField speakerNameField;

    [SerializeField] private SpeakerSelectDropdown speakerSelectDropdown;
    
    
    private PointSource speakerReferenced;
    [SerializeField] private TMP_Dropdown presetDropdown;   
    [SerializeField] private IncDecFieldSimple delayField;
    [SerializeField] private IncDecFieldSimple volumeField;
    [SerializeField] private Toggle muteToggle;

    // Incedecs for volume, time delay

    public float inc_dec_amt_delay = 0f;
    public string float_precision;

    private void Awake()
    {
        // Add a listener to the speaker name field to catch when it is done being edited
        speakerNameField.onEndEdit.AddListener(a => OnSpeakerNameFieldEndEdit(speakerNameField));

        volumeField.OnValueChanged.AddListener(OnVolumeChanged);
        delayField.OnValueChanged.AddListener(OnDelayChanged);
        muteToggle.onValueChanged.AddListener(a => OnMuteButtonChanged(muteToggle));

        presetDropdown.onValueChanged.AddListener(onNewValue => PresetDropdownValueChanged(presetDropdown)) ;

    }

    /// <summary>
    /// Option index i is preset i of the model's list, which is what SetPreset receives when the
    /// dropdown changes.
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

    private void PresetDropdownValueChanged(TMP_Dropdown change) 
    {
        // No null check, so a speaker has to be set before the dropdown can change.
        speakerReferenced.SetPreset(change.value);
        Debug.Log("Changing preset to " + change.value);
    }

    public void OnSpeakerNameFieldEndEdit(TMP_InputField nameField)
    {
        OnSpeakerNameChange();
    }

    public void OnSpeakerNameChange()
    {
        // No null check here, unlike the mute, volume and delay handlers.
        speakerReferenced.OnNameChange(speakerNameField.text);
    }

    public void OnMuteButtonChanged(Toggle change)
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.OnMute(muteToggle.isOn);
        }
    }

    /// <summary>
    /// Must run before UpdateEntry; it also points the row's model dropdown at this speaker's
    /// number.
    /// </summary>
    public void SetReferencedSpeaker(PointSource newSpeaker)
    {
        speakerReferenced = newSpeaker;
        speakerSelectDropdown.SetSpeakerToChange(speakerReferenced.GetSpeakerNum());
    }

    /// <summary>
    /// Does the same as OnMuteButtonChanged but is not hooked up in Awake.
    /// </summary>
    public void OnMuteToggle() 
    {
        if (speakerReferenced != null)
        {
            if (muteToggle.isOn)
            {
                speakerReferenced.OnMute(true);
            }
            else
            {
                speakerReferenced.OnMute(false);
            }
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


    public void UpdateEntry()
    {
        if (speakerReferenced != null)
        {
            speakerNameField.text = speakerReferenced.speakerName;

            // Sets up the speaker selection dropdown
            speakerSelectDropdown.UpdateUINoNotify(speakerReferenced.GetSpeakerModel());

            // Set up the preset dropdown
            // Strictly speaking, this call isn't necessary unless its being called by a different panel
            // Albait one that wouldn't know the entry had already been updated.
            UpdatePresetList();
            // Options are rebuilt first so the preset index matches; assigning the value also
            // fires the listener and applies the preset again.
            presetDropdown.value = speakerReferenced.GetPreset();

            // Setting isOn fires the mute listener when the value actually changes, which sends
            // the mute state back to the speaker.
            muteToggle.isOn = speakerReferenced.muted;
            delayField.SetText(speakerReferenced.DelayVal.ToString(float_precision));
            volumeField.SetText(speakerReferenced.volume.ToString(float_precision));
        }
        else 
        {
            Debug.LogError("Trying to update a Table A entry with no referenced sepaker.  You should not be seeing this message unless there is a bug");
        }
    }
}
