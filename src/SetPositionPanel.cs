/*
 * Edits an object's world position one axis at a time through three text fields.
 * UpdateDisplayedValues caches the object's position in savedPosition and fills the fields. Each
 * change handler parses its field, replaces one axis of the cache and writes the whole cache back,
 * so UpdateDisplayedValues must run first for every new objectToMove. Focusing a field reformats
 * the cached value with the flag set to false, and finishing an edit reformats it with the flag
 * set to true.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SetPositionPanel : MonoBehaviour
{
    // Set values
    public GameObject objectToMove;

    /// <summary>
    /// Stale until UpdateDisplayedValues runs. On every edit, the two untouched axes come from
    /// here, not from the object.
    /// </summary>
    private Vector3 savedPosition;

    [SerializeField] private TMP_InputField xField;
    [SerializeField] private TMP_InputField yField;
    [SerializeField] private TMP_InputField zField;

    public void UpdateDisplayedValues()
    {
        savedPosition = objectToMove.transform.position;

        xField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.x, true);
        yField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.y, true);
        zField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.z, true);
    }

    public void OnXChange()
    {
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(xField.text, out float x)) {
            savedPosition.x = x;
            // Example: with (1, 2, 3) cached, a typed x of 5 moves the object to (5, 2, 3). Text
            // that does not parse leaves both the cache and the object unchanged.
            objectToMove.transform.position = savedPosition;
        }
    }

    public void OnXSelect()
    {
        xField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.x, false);
    }

    public void OnXDone()
    {
        xField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.x, true);
    }

    public void OnYChange()
    {
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(yField.text, out float y)) {
            savedPosition.y = y;
            objectToMove.transform.position = savedPosition;
        }
    }

    public void OnYSelect()
    {
        yField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.y, false);
    }

    public void OnYDone()
    {
        yField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.y, true);
    }

    public void OnZChange()
    {
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(zField.text, out float z)) {
            savedPosition.z = z;
            objectToMove.transform.position = savedPosition;
        }
    }

    public void OnZSelect()
    {
        zField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.z, false);
    }

    public void OnZDone()
    {
        zField.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(savedPosition.z, true);
    }

    public void OnDelete()
    {
        gameObject.SetActive(false);
        // A new objectToMove must be assigned, and UpdateDisplayedValues called, before any change
        // handler runs again.
        objectToMove = null;
    }
}
