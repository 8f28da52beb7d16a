/*
 * A panel of three buttons: OK hides the panel's own GameObject, while the test save and load
 * buttons raise the global save and load events when they have subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
public class DevPanelUIW : MonoBehaviour {
  [SerializeField] private Button okButton;
  [SerializeField] private Button testSaveButton;
  [SerializeField] private Button testLoadButton;
  void Start() {
    okButton.onClick.AddListener(OnOKButtonClick);
    testSaveButton.onClick.AddListener(OnTestSaveButton);
    testLoadButton.onClick.AddListener(OnTestLoadButton);
  }
  void OnOKButtonClick() { this.gameObject.SetActive(false); }
  void OnTestSaveButton() { GlobalEventManager.OnSaveClicked?.Invoke(); }
  void OnTestLoadButton() { GlobalEventManager.OnLoadClicked?.Invoke(); }
}
