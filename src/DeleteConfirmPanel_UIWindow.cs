/*
 * Offers three bulk deletions and a cancel. Each deletion button raises its own GlobalEventManager
 * event, then hides all UI windows and switches the player tool back to select, while cancel only
 * hides the windows. The ?. invocations make any step a no-op when nothing has subscribed to that
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteConfirmPanel_UIWindow : MonoBehaviour
{
    [SerializeField] private Button deleteAllSpeakersButton;
    [SerializeField] private Button deleteAllWallsButton;
    [SerializeField] private Button deleteEverythingButton;
    [SerializeField] private Button cancelButton;

    // Start is called before the first frame update
    void Start()
    {
        cancelButton.onClick.AddListener(OnCancelButtonClick);
        deleteAllSpeakersButton.onClick.AddListener(OnDeleteAllSpeakersButtonClick);
        deleteAllWallsButton.onClick.AddListener(OnDeleteAllWallsButtonClick);
        deleteEverythingButton.onClick.AddListener(OnDeleteEverythingButtonClick);
    }

    private void OnCancelButtonClick()
    {
        GlobalEventManager.hideAllUIWindows?.Invoke();
    }

    private void OnDeleteAllSpeakersButtonClick()
    {
        // The deletion is raised before the windows are hidden and the tool is reset, and the
        // other two deletion handlers keep this same order.
        GlobalEventManager.deleteAllSources?.Invoke();
        GlobalEventManager.hideAllUIWindows?.Invoke();
        GlobalEventManager.setPlayerToolToSelect?.Invoke();
    }

    private void OnDeleteAllWallsButtonClick()
    {
        GlobalEventManager.deleteAllWalls?.Invoke();
        GlobalEventManager.hideAllUIWindows?.Invoke();
        GlobalEventManager.setPlayerToolToSelect?.Invoke();
    }

    private void OnDeleteEverythingButtonClick()
    {
        GlobalEventManager.deleteEverything?.Invoke();
        GlobalEventManager.hideAllUIWindows?.Invoke();
        GlobalEventManager.setPlayerToolToSelect?.Invoke();
    }
}
