/*
 * A dropdown of speaker models taken from SpeakerPartSelector, where option i matches
 * speakerModelsList entry i. Picking an option raises changeSpeakerModel with the stored speaker
 * ID and that entry's model type and mesh. The UpdateUI methods select the option whose model type
 * matches, with or without that event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SpeakerSelectDropdown : MonoBehaviour {
  [SerializeField] private TMP_Dropdown speakerDropdown;
  private int speakerIDToChange;

  private void Awake() {
    // Options are built once here, so models added to the list later don't appear.
    speakerDropdown.AddOptions(CreateDropdownOptions());
    speakerDropdown.onValueChanged.AddListener((a) => {DropdownValueChanged(speakerDropdown);});
  }
  public List<TMP_Dropdown.OptionData> CreateDropdownOptions() {
    List<TMP_Dropdown.OptionData> updatedList = new List<TMP_Dropdown.OptionData>();
    for (int i = 0;i < SpeakerPartSelector.SharedInstance.GetNumSpeakerModels();i++) {
      updatedList.Add(new TMP_Dropdown.OptionData(
          SpeakerPartSelector.SharedInstance.speakerModelsList[i].modelName,
          SpeakerPartSelector.SharedInstance.speakerModelsList[i].icon, Color.black));
    }
    return updatedList;
  }

  /// <summary>
  /// Must be set before the user picks an option, since the change event sends this ID.
  /// </summary>
  public void SetSpeakerToChange(int speakerID) { speakerIDToChange = speakerID; }

  private void DropdownValueChanged(TMP_Dropdown change) {
    SpeakerModel newModel =
        SpeakerPartSelector.SharedInstance.speakerModelsList[change.value].modelEnumType;
    Mesh newMesh = SpeakerPartSelector.SharedInstance.speakerModelsList[change.value].speakerMesh;
    GlobalEventManager.changeSpeakerModel?.Invoke(speakerIDToChange, newModel, newMesh);
    Debug.Log("Changing model");
  }

  public void UpdateUINoNotify(SpeakerModel modelToChangeTo) {
    for (int i = 0;i < SpeakerPartSelector.SharedInstance.GetNumSpeakerModels();i++) {
      if (modelToChangeTo ==
          SpeakerPartSelector.SharedInstance.speakerModelsList[i].modelEnumType) {
        // Raises no onValueChanged, so no changeSpeakerModel event follows.
        speakerDropdown.SetValueWithoutNotify(i);
        return;
      }
    }
    // With no match, the current selection is left as it was.
    Debug.Log("Cannot find a suitible type for the Speaker Dropdown");
  }
  public void UpdateUIWithNotify(SpeakerModel modelToChangeTo) {
    for (int i = 0;i < SpeakerPartSelector.SharedInstance.GetNumSpeakerModels();i++) {
      if (modelToChangeTo ==
          SpeakerPartSelector.SharedInstance.speakerModelsList[i].modelEnumType) {
        // Setting value fires onValueChanged when the index differs, and that raises
        // changeSpeakerModel.
        speakerDropdown.value = i;
        return;
      }
    }
    Debug.Log("Cannot find a suitible type for the Speaker Dropdown");
  }
}
