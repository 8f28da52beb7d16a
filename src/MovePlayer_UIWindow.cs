/*
 * Edits the player position live. Each field change rewrites
 * PlayerPreferences.sharedInstance.PlayerPosition immediately, OK keeps what is already there, and
 * Cancel or the close button restores the position captured in OnEnable. playerPos is the working
 * copy that all three axis handlers update in place before pushing it to the preferences.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePlayer_UIWindow : MonoBehaviour
{
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button okButton;

    [SerializeField] private IncDecFieldWide xPosPField;
    [SerializeField] private IncDecFieldWide yPosPField;
    [SerializeField] private IncDecFieldWide zPosPField;

    private Vector3 playerPos;
    private Vector3 origPos;

    // Start is called before the first frame update
    void Start()
    {
        cancelButton.onClick.AddListener(OnCancelClick);
        closeButton.onClick.AddListener(OnCancelClick);
        okButton.onClick.AddListener(OnOKClick);

        // Move Player Position field binding
        xPosPField.OnValueChanged.AddListener(OnPlayerXChange);
        // The y field is bound to world Z and the z field to world Y, matching OnEnable, which
        // fills yPosPField from playerPos.z and zPosPField from playerPos.y.
        yPosPField.OnValueChanged.AddListener(OnPlayerZChange);
        zPosPField.OnValueChanged.AddListener(OnPlayerYChange);
    }

    void OnEnable()
    {
        // Set the orig player position variables
        origPos = PlayerPreferences.sharedInstance.PlayerPosition;
        // Captured on every activation, so Cancel reverts to the position the window opened with.
        // Example: opened at (0,1,5) and edited to (2,1,5), Cancel writes (0,1,5) back.
        playerPos = origPos;

        // Set the position text fields
        xPosPField.SetValFromNumberNoNotify(playerPos.x);
        yPosPField.SetValFromNumberNoNotify(playerPos.z);
        zPosPField.SetValFromNumberNoNotify(playerPos.y);
    }

    void OnPlayerXChange(float newXPos)
    {
        playerPos.x = newXPos;
        UpdatePlayerPos();
    }

    void OnPlayerYChange(float newYPos)
    {
        playerPos.y = newYPos;
        UpdatePlayerPos();
    }

    void OnPlayerZChange(float newZPos)
    {
        playerPos.z = newZPos;
        UpdatePlayerPos();
    }

    // When OK is clicked, keeep values and close
    private void OnOKClick()
    {
        GlobalEventManager.hideAllUIWindows?.Invoke();
        GlobalEventManager.setPlayerToolToSelect?.Invoke();
        this.gameObject.SetActive(false);
    }

    // When cancel, undo changes and close
    private void OnCancelClick()
    {
        PlayerPreferences.sharedInstance.PlayerPosition = origPos;
        this.gameObject.SetActive(false);
    }

    private void UpdatePlayerPos()
    {
        PlayerPreferences.sharedInstance.PlayerPosition = playerPos;
    }
}
