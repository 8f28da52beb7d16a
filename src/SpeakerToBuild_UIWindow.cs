using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Asks which subwoofer model to place before build mode starts, and keeps a preference so the
/// prompt can be skipped next time.
/// </summary>
public class SpeakerToBuild_UIWindow : MonoBehaviour
{
    // Needed references
    // -- speaker dropdown
    [SerializeField] private SpeakerSelectDropdown speakerSelectDropdown;
    // -- Toggle
    [SerializeField] private Toggle noShowAgain;

    // build button
    [SerializeField] private Button buildButton;
    // close button
    [SerializeField] private Button closeButton;
    

    // Start is called before the first frame update
    void Start()
    {
        buildButton.onClick.AddListener(OnClickBuildButton);

        // Speaker number -1 stands for no placed speaker, so dropdown changes apply to the ghost
        // sub model instead.
        speakerSelectDropdown.SetSpeakerToChange(-1);
        // Updates the dropdown to show whatever the current subwoofer type is set to
        speakerSelectDropdown.UpdateUINoNotify(SourcePool.sharedInstance.GetCurrentGhostSubModel());

        closeButton.onClick.AddListener(OnCloseClick);
    }

    private void OnEnable()
    {
        // The ghost sub is shown whenever the window opens; build turns it off through its event
        // (the build tool's clean-up), close turns it off itself.
        SourcePool.sharedInstance.TurnOnGhostSub();

        // Should make sure its updated when its opened
        speakerSelectDropdown.UpdateUIWithNotify(SourcePool.sharedInstance.GetCurrentGhostSubModel());
    }

    public void OnClickBuildButton()
    {
        // The toggle value dictates whether to turn off displaying the window each time it is called
        PlayerPreferences.sharedInstance.ShowSpeakerSelectWhenBuilding = !noShowAgain.isOn;

        // Tell the player manager to change to build sub
        GlobalEventManager.setPlayerModeToBuildSub?.Invoke();
        

        // Turn off this window
        this.gameObject.SetActive(false);
    }

    // Basically the same as the On click build button, but nothing gets changed
    private void OnCloseClick()
    {
        SourcePool.sharedInstance.ghostSub.gameObject.SetActive(false);

        // Tell the player/tools manager to change back to the selection tool
        GlobalEventManager.setPlayerToolToSelect?.Invoke();

        // Tell the window manager to hide down as well
        GlobalEventManager.hideAllUIWindows?.Invoke();

        // Turn off this window
        this.gameObject.SetActive(false);
    }
}
