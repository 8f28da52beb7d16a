/*
 * Gates the room wizard behind a warning. Confirming closes all UI windows first and only then
 * raises the event that opens the wizard, so the hide does not come after the opening. Cancel only
 * closes windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetRoomWarning_UIWindow : MonoBehaviour
{
    [SerializeField] private Button confirmResetRoomButton;
    [SerializeField] private Button cancelButton;

    // Start is called before the first frame update
    void Start()
    {
        confirmResetRoomButton.onClick.AddListener(OnConfirmResetRoomClick);
        cancelButton.onClick.AddListener(OnCancelButtonClick);
    }

    private void OnConfirmResetRoomClick() {
        GlobalEventManager.hideAllUIWindows?.Invoke();
        GlobalEventManager.openRoomWizard?.Invoke();
    }

    private void OnCancelButtonClick() {
        GlobalEventManager.hideAllUIWindows?.Invoke();
    }

}
