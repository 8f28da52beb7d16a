/*
 * A numeric field with minus and plus buttons and a text box that keeps two values: internalVal,
 * the stored number, and displayVal, the number shown. For a unit field the two differ by the
 * user's distance units, converted through PlayerPreferenceHelpers; otherwise they are equal.
 * Button steps and finished edits pass through SetValFromDisplayNumber, which converts, optionally
 * clamps, rewrites the text and raises OnValueChanged. Code that sets a stored value uses
 * SetValFromNumber, or the NoNotify variant to skip listeners. Unit fields also redraw their text
 * when the global units change.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Non-generic subclass so the float event can be serialized and wired in the inspector.
/// </summary>
[Serializable] public class MyFloatEvent : UnityEvent<float> {}
public class IncDecFieldSimple : MonoBehaviour {
  [Header("Important Shit")] [SerializeField] protected float incDecAmtSmall;
  [SerializeField] protected string floatPrecision;
  [SerializeField] protected float minVal;
  [SerializeField] protected float maxVal;
  [SerializeField] protected bool clampVal;
  [SerializeField] protected bool isUnitField = false;
  [Header("ScriptReferences")] [SerializeField] protected Button minus;
  [SerializeField] protected Button plus;
  [SerializeField] protected TMPro.TMP_InputField inputField;
  public MyFloatEvent OnValueChanged;
  /// <summary>
  /// The stored value: clamping applies to it, and it is what listeners receive.
  /// </summary>
  protected float internalVal = 0f;
  protected float displayVal = 0f;

  protected void Awake() {
    minus.onClick.AddListener(OnMinusClick);
    plus.onClick.AddListener(OnPlusClick);
    // onEndEdit passes the typed string, which is ignored; the handler rereads the field's text.
    inputField.onEndEdit.AddListener(a => { OnFieldChanged(inputField); });
    if (isUnitField) {
      GlobalEventManager.onUnitsChanged += OnUnitsChange;
    }
  }

  public void OnMinusClick() {
    // Steps from the number now in the text, in display units, not from internalVal.
    displayVal = float.Parse(inputField.text) - incDecAmtSmall;
    SetValFromDisplayNumber(displayVal);
  }
  public void OnPlusClick() {
    displayVal = float.Parse(inputField.text) + incDecAmtSmall;
    SetValFromDisplayNumber(displayVal);
  }
  public void OnFieldChanged(TMPro.TMP_InputField input) {
    // Text that is not a number gives way to the stored value again.
    if (!float.TryParse(inputField.text, out displayVal)) {
      SetValFromNumberNoNotify(internalVal);
      return;
    }
    SetValFromDisplayNumber(displayVal);
  }

  public void SetIncDecAmtSmall(float newIncDecAmt) { incDecAmtSmall = newIncDecAmt; }

  public float GetVal() { return internalVal; }

  /// <summary>
  /// Clamping works on internalVal. For example, in a non-unit field with range 0 to 10 and
  /// precision F1, a display value of 12 becomes internal 10 and the text reads 10.0.
  /// </summary>
  public void SetValFromDisplayNumber(float newDisplayNum) {
    displayVal = newDisplayNum;
    if (isUnitField) {
      internalVal = PlayerPreferenceHelpers.sharedInstance.ReadDistanceNumber(displayVal);
    } else {
      internalVal = displayVal;
    }

    // displayVal is recomputed only after clamping, so an unclamped field keeps exactly the number
    // it was given.
    if (clampVal) {
      internalVal = Mathf.Clamp(internalVal, minVal, maxVal);
      if (isUnitField) {
        displayVal = PlayerPreferenceHelpers.sharedInstance.ConvertToUserDistance(internalVal);
      } else {
        displayVal = internalVal;
      }
    }
    inputField.text = displayVal.ToString(floatPrecision);
    OnValueChanged?.Invoke(internalVal);
  }
  /// <summary>
  /// Takes a stored value, not a display one, so the conversion runs toward the user's units.
  /// </summary>
  public void SetValFromNumber(float newVal) {
    internalVal = newVal;
    if (clampVal) {
      internalVal = Mathf.Clamp(internalVal, minVal, maxVal);
    }
    if (isUnitField) {
      displayVal = PlayerPreferenceHelpers.sharedInstance.ConvertToUserDistance(internalVal);
    } else {
      displayVal = internalVal;
    }
    inputField.text = displayVal.ToString(floatPrecision);
    OnValueChanged?.Invoke(internalVal);
  }

  /// <summary>
  /// Same result as SetValFromNumber but raises no event, so a value can be restored or preloaded
  /// without looping back into listeners.
  /// </summary>
  public void SetValFromNumberNoNotify(float newVal) {
    internalVal = newVal;

    if (clampVal) {
      internalVal = Mathf.Clamp(internalVal, minVal, maxVal);
      if (isUnitField) {
        displayVal = PlayerPreferenceHelpers.sharedInstance.ConvertToUserDistance(internalVal);
      } else {
        displayVal = internalVal;
      }
    } else {
      if (isUnitField) {
        displayVal = PlayerPreferenceHelpers.sharedInstance.ConvertToUserDistance(internalVal);
      } else {
        displayVal = internalVal;
      }
    }
    inputField.text = displayVal.ToString(floatPrecision);
  }

  public void SetText(string newText) { inputField.text = newText; }
  /// <summary>
  /// Only the text changes; internalVal stays the same and no event fires.
  /// </summary>
  public void OnUnitsChange() {
    displayVal = PlayerPreferenceHelpers.sharedInstance.ConvertToUserDistance(internalVal);
    inputField.text = displayVal.ToString(floatPrecision);
  }

  public void DisableAll() {
    minus.interactable = false;
    plus.interactable = false;
    inputField.interactable = false;
  }
  public void EnableAll() {
    minus.interactable = true;
    plus.interactable = true;
    inputField.interactable = true;
  }
}
