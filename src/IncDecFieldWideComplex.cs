using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class IncDecFieldWideComplex : IncDecFieldSimple {
  [Header("Important Shit")] [SerializeField] private float incDecAmtLarge;
  [Header("ScriptReferences")] [SerializeField] private Button doubleMinus;
  [SerializeField] private Button doublePlus;
  new protected void Awake() {
    base.Awake();
    doubleMinus.onClick.AddListener(OnDoubleMinusClick);
    doublePlus.onClick.AddListener(OnDoublePlusClick);
  }
  /// <summary>
  /// Unlike the small steps, this writes the text directly: no clamp and no unit conversion; the
  /// raw display number is stored and sent to listeners.
  /// </summary>
  public void OnDoubleMinusClick() {
    float newVal = float.Parse(inputField.text) - incDecAmtLarge;
    internalVal = newVal;
    inputField.text = newVal.ToString(floatPrecision);
    OnValueChanged?.Invoke(newVal);
  }
  public void OnDoublePlusClick() {
    float newVal = float.Parse(inputField.text) + incDecAmtLarge;
    internalVal = newVal;
    inputField.text = newVal.ToString(floatPrecision);
    OnValueChanged?.Invoke(newVal);
  }

  public void SetIncDecAmtLarge(float newIncDecAmt) { incDecAmtLarge = newIncDecAmt; }
}
