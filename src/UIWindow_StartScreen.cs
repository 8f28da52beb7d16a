/*
 * Start prompt: yes raises openRoomWizard and no raises setPlayerToolToSelect. Either way the
 * screen hides itself, and OnShowStartScreen shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIWindow_StartScreen : MonoBehaviour {
  [SerializeField] private Button yesButton;
  [SerializeField] private Button noButton;

  void Start() {
    yesButton.onClick.AddListener(OnYesClick);
    noButton.onClick.AddListener(OnNoClick);
  }

  public void OnYesClick() {
    GlobalEventManager.openRoomWizard?.Invoke();
    this.gameObject.SetActive(false);
  }

  public void OnNoClick() {
    GlobalEventManager.setPlayerToolToSelect?.Invoke();
    this.gameObject.SetActive(false);
  }

  public void OnShowStartScreen() { this.gameObject.SetActive(true); }
}
