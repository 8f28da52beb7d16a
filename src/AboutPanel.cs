/*
 * Hides its own GameObject when the serialized OK button, wired up in Start, is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPanel : MonoBehaviour
{
    [SerializeField] private Button okButton;

    void Start()
    {
        okButton.onClick.AddListener(onOKButtonClick);
    }

    public void onOKButtonClick()
    {
        this.gameObject.SetActive(false);
    }
}
