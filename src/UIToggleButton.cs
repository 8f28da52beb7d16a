/*
 * Keeps an icon in step with a toggle: the selected sprite while on, the deselected one while off,
 * set at Start and on each change.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class UIToggleButton : MonoBehaviour {
  [SerializeField] private Toggle toggle;
  [SerializeField] private Image toggleIcon;
  [SerializeField] private Sprite selectedSprite;
  [SerializeField] private Sprite deSelectedSprite;
  public Toggle GetToggle() { return toggle; }

  public void Start() {
    toggle.onValueChanged.AddListener(a => {OnToggleChanged(toggle);});
    // Sets the icon once so it matches the toggle's initial state.
    UpdateSpriteFromToggle();
  }
  private void OnToggleChanged(Toggle change) { UpdateSpriteFromToggle(); }

  private void UpdateSpriteFromToggle() {
    if (toggle.isOn) {
      toggleIcon.sprite = selectedSprite;
    } else {
      toggleIcon.sprite = deSelectedSprite;
    }
  }
}
