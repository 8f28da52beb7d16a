/*
 * Confirms a reset. The reset button raises the global reset event, closes all windows, stores a
 * fixed player position in preferences and then asks for the select tool, in that order. Cancel
 * only closes the windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetModalWindow_UIWindow : MonoBehaviour
{
    [SerializeField] private Button resetButton;
    [SerializeField] private Button cancelButton;

    // Start is called before the first frame update
    void Start()
    {
        resetButton.onClick.AddListener(OnResetButtonClick);
        cancelButton.onClick.AddListener(OnCancelButtonClick);
    }

    private void OnResetButtonClick() {
        GlobalEventManager.triggerReset?.Invoke();
        GlobalEventManager.hideAllUIWindows?.Invoke();
        PlayerPreferences.sharedInstance.PlayerPosition = new Vector3(5f, 0f, 5f);
        GlobalEventManager.setPlayerToolToSelect?.Invoke();
    }

    private void OnCancelButtonClick() {
        GlobalEventManager.hideAllUIWindows?.Invoke();
    }
}
