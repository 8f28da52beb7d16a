/*
 * Keeps a label's color in step with a toggle: Start subscribes to the toggle's change event and
 * applies the initial color, and each change picks selectedColor when on and deselectedColor when
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ToggleTextColors : MonoBehaviour
{

    [SerializeField] private Toggle toggle;
    [SerializeField] TMP_Text textField;

    [SerializeField] private Color selectedColor;
    [SerializeField] private Color deselectedColor;


    public void Start()
    {
        toggle.onValueChanged.AddListener((a) => OnToggleChange(toggle));

        UpdateTextColor();

    }


    public void OnToggleChange(Toggle toggle)
    {
        UpdateTextColor();
    }

    public void UpdateTextColor()
    {
        if (toggle.isOn)
        {
            textField.color = selectedColor;
        }
        else
        {
            textField.color = deselectedColor;
        }
    }

}
