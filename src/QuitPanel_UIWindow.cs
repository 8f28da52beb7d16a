/*
 * Binds the window's two buttons in Start. Quit raises the global app-quit event, and cancel
 * raises the event that hides every UI window; the null-conditional skips an event with no
 * subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPanel_UIWindow : MonoBehaviour
{
    [SerializeField] private Button quitButton;
    [SerializeField] private Button cancelButton;

    // Start is called before the first frame update
    void Start()
    {
        quitButton.onClick.AddListener(OnQuitButtonClick);
        cancelButton.onClick.AddListener(OnCancelButtonClick);
    }

    private void OnQuitButtonClick() {
        GlobalEventManager.triggerAppQuit?.Invoke();
    }

    private void OnCancelButtonClick() {
        GlobalEventManager.hideAllUIWindows?.Invoke();
    }

}
