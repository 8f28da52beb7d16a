/*
 * Adds a second pair of buttons that step by incDecAmtLarge. Large steps go through
 * SetValFromDisplayNumber, so they are converted, clamped and notified like small steps.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class IncDecFieldWide : IncDecFieldSimple {
  [Header("Important Shit")] [SerializeField] private float incDecAmtLarge;
  [Header("ScriptReferences")] [SerializeField] private Button doubleMinus;
  [SerializeField] private Button doublePlus;
  /// <summary>
  /// Calls base.Awake first so the small buttons and the text field are wired as well.
  /// </summary>
  new protected void Awake() {
    base.Awake();
    doubleMinus.onClick.AddListener(OnDoubleMinusClick);
    doublePlus.onClick.AddListener(OnDoublePlusClick);
  }

  public void OnDoubleMinusClick() {
    displayVal = float.Parse(inputField.text) - incDecAmtLarge;
    SetValFromDisplayNumber(displayVal);
  }
  public void OnDoublePlusClick() {
    displayVal = float.Parse(inputField.text) + incDecAmtLarge;
    SetValFromDisplayNumber(displayVal);
  }

  public void SetIncDecAmtLarge(float newIncDecAmt) { incDecAmtLarge = newIncDecAmt; }
}
