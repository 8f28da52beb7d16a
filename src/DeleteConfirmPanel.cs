/*
 * Confirmation dialog that, once confirmed, deactivates a GameObject handed to it beforehand,
 * closes itself and then raises onConfirmDeleteFromDeletePanel; cancelling only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DeleteConfirmPanel : MonoBehaviour
{
    [SerializeField] private TMP_Text displayText;
    [SerializeField] private Button confirmDeleteButton;
    [SerializeField] private Button cancelDeleteButton;

    private GameObject objectToDelete;

    // Start is called before the first frame update
    void Start()
    {
        confirmDeleteButton.onClick.AddListener(ConfirmDelete);
        cancelDeleteButton.onClick.AddListener(CancelDelete);
    }

    /// <summary>
    /// Must be called before ConfirmDelete, because ConfirmDelete acts on whatever object is stored
    /// here.
    /// </summary>
    public void SetObjectToDelete(GameObject newObject)
    {
        objectToDelete = newObject;
    }

    public void SetWarningTextToSpeaker()
    {
        displayText.text = "ARE YOU SURE YOU WANT \nTO DELETE THIS SPEAKER?";
    }

    public void SetWarningTextToWall()
    {
        displayText.text = "ARE YOU SURE YOU WANT \nTO DELETE THIS WALL?";
    }

    public void ConfirmDelete()
    {
        // Deleting here means deactivating. The event is raised last, so listeners already see
        // both the object and this panel inactive.
        objectToDelete.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        GlobalEventManager.onConfirmDeleteFromDeletePanel?.Invoke();
    }

    public void CancelDelete()
    {
        this.gameObject.SetActive(false);
    }
}
