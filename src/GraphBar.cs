/*
 * Holds references to one graph bar's image and its text label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class GraphBar : MonoBehaviour {
  public Image Bar;
  public TMP_Text Label;
}
