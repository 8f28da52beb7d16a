/*
 * Holds a serialized reference to a TextMeshPro text for the label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SPLLabel : MonoBehaviour {
  [SerializeField] private TextMeshProUGUI labelText;
}
