/*
 * Edits one speaker, held in speakerReferenced: widget callbacks write volume, delay, mute, phase
 * and name into it, and UpdateMenu reads those values back into the widgets. speakerReferenced
 * must be set before OnMenuOpen, which hands the speaker's GameObject to the position panel and
 * refreshes the display. Copy and paste carry one snapshot of settings between speakers in private
 * fields. Moving hides the menu and gives input to the player until DoneMovingSub, and deleting
 * deactivates the speaker and clears the reference.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using StarterAssets;

public class SubEditMenu : MenuBase
{
    

    [Header("UI Settings")]
    public string floatPrecision;

        public SetPositionPanel setPosPanel;




    public TMP_Text speakerNameField;
    public TMP_InputField speakerRenamer;
    public Slider volumeSlider;
    public Slider delaySlider;
    public Toggle muteSwitch;
    public Toggle phaseInvertSwitch;
    public TMP_InputField delayField;

    private float currentDelayVal;

    [Header("Other References")]
    public PointSource speakerReferenced;
    [SerializeField] private StarterAssetsInputs playerController;
    [SerializeField] private GameObject confirmDeleteMenu;
    [SerializeField] private Toggle noAskDelete;
    /// <summary>
    /// Starts false, so the first delete always opens the confirm menu; DeleteSub copies the
    /// noAskDelete box into it, so only later presses of delete can skip confirmation.
    /// </summary>
    private bool noAskDeleteVal;
    [SerializeField] AudioCalculations audioCalcs;

    public bool movingSub = false;
    


    public override void OnMenuOpen()
    {
        movingSub = false;
        gameObject.SetActive(true);
        setPosPanel.objectToMove = speakerReferenced.gameObject;
        setPosPanel.gameObject.SetActive(true);
        UpdateMenu();

    }
    public override void OnMenuClose()
    {
        playerController.SetPlayerMode(PlayerMode.PLAY_MODE);
        gameObject.SetActive(false);
        setPosPanel.gameObject.SetActive(false);

    }
    /// <summary>
    /// Snapshot filled by OnCopy; if OnPaste runs before any copy it applies zero volume, zero
    /// delay and both switches off.
    /// </summary>
    bool saveMuteState;
    bool savePhaseInvState;
    float saveVol;
    float saveDelay;
    public void OnCopy()
    {
        saveVol = volumeSlider.value;
        saveDelay = speakerReferenced.DelayVal;
        saveMuteState = muteSwitch.isOn;
        savePhaseInvState = phaseInvertSwitch.isOn;



    }
    public void OnPaste()
    {
        speakerReferenced.SetVolume(saveVol);
        speakerReferenced.DelayVal = saveDelay;
        speakerReferenced.muted = saveMuteState;
        speakerReferenced.phaseInverted = savePhaseInvState;
        UpdateMenu(); 
    }
    public void UpdateMenu()
    {
        speakerNameField.text = speakerReferenced.speakerName;
        currentDelayVal = speakerReferenced.DelayVal;
        delayField.text = currentDelayVal.ToString(floatPrecision) + " ms";
        delaySlider.value = currentDelayVal;
        muteSwitch.isOn = speakerReferenced.muted;
        phaseInvertSwitch.isOn = speakerReferenced.phaseInverted;
        volumeSlider.value = speakerReferenced.volume;
        setPosPanel.UpdateDisplayedValues();
    }

    #region Rename

    public void OnRename()
    {
        speakerReferenced.speakerName = speakerRenamer.text;
    }

    /// <summary>
    /// Prefills the rename field with the current name, except while the speaker still has the
    /// default name, when the field is left as it was.
    /// </summary>
    public void OnSelectRename()
    { 
        if(speakerNameField.text != Constants.DEFAULT_SUB_NAME)
        {
            speakerRenamer.text = speakerNameField.text;
        }
    }
    #endregion

    #region Delete
    public void OnDeletePress()
    {
        if (noAskDeleteVal)
        {
            DeleteSub();

        }
        else
        {
            confirmDeleteMenu.SetActive(true);
        }
    }
    #endregion

    #region Mute
    public void OnMute(bool muteState)
    {
        speakerReferenced.OnMute(muteState);


    }
    #endregion

    #region Invert
    public void OnPhaseChange(bool phaseState)
    {
        speakerReferenced.OnPhaseChange(phaseState);
    }
    #endregion

    #region Volume
    public void OnVolumeChange(float vol)
    {
        speakerReferenced.SetVolume(vol);

    }
    #endregion

    #region Delay
    public void OnDelaySliderChange()
    {
        currentDelayVal = delaySlider.value;
        speakerReferenced.DelayVal = currentDelayVal;
        delayField.text = currentDelayVal.ToString(floatPrecision) + " ms";
    }

    public void OnDelaySelect()
    {
        // Shows the raw value without format or unit while editing, so the user edits a bare
        // number.
        delayField.text = currentDelayVal.ToString();
    }

    public void OnDelayChange()
    {
        string inputVal = delayField.text;
        UnityEngine.Debug.Log("User delay value " + inputVal);
        // Any input that fails to parse leaves the delay at zero, because TryParse sets its out
        // value to zero on failure: "12.5 ms" has its last two characters cut to "12.5 ", which
        // parses to 12.5, while "abc" becomes 0.
        currentDelayVal = 0;
        if (inputVal.Contains("ms"))
        {
            if (float.TryParse(inputVal.Substring(0, inputVal.Length - 2), out currentDelayVal))
            {
                currentDelayVal = float.Parse(inputVal.Substring(0, inputVal.Length - 2));
            }
        }

        else if (float.TryParse(inputVal, out currentDelayVal))
        {
            currentDelayVal = float.Parse(inputVal);

        }
        speakerReferenced.DelayVal = currentDelayVal;

        delaySlider.value = currentDelayVal;
        delayField.text = currentDelayVal.ToString(floatPrecision) + " ms";
    }
    #endregion
    #region Delete
    public void DeleteSub()
    {
        noAskDeleteVal = noAskDelete.isOn;
        OnMenuClose();
        setPosPanel.OnDelete();     /* Need to set this before we unlink and inevitably  delete the speakerReferenced object*/

        // The speaker is only deactivated, and the reference is cleared, so a new speaker must be
        // set before any method here that reads speakerReferenced.
        speakerReferenced.gameObject.SetActive(false);
        speakerReferenced = null;
        

    }

    public void SubDeleted()
    {
        speakerReferenced = null;
        setPosPanel.OnDelete();
    }
    #endregion
    #region Move Sub
    public void OnMoveSub()
    {
        // Raycasts with the default mask skip the Ignore Raycast layer, so the speaker being moved
        // does not block rays cast while placing it.
        speakerReferenced.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        gameObject.SetActive(false);
        playerController.LockMouse();
        playerController.playerInput.SwitchCurrentActionMap("Player");
        movingSub = true;

    }

    public void DoneMovingSub()
    {

        playerController.UnlockMouse();
        playerController.playerInput.SwitchCurrentActionMap("UIMap");
        movingSub = false;
        // Puts the speaker on the Default layer, whatever layer it had before OnMoveSub.
        speakerReferenced.gameObject.layer = LayerMask.NameToLayer("Default");
        gameObject.SetActive(true);
    }
    #endregion
}
