using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Switches among the three table tabs: speakers (A), players (B) and walls (C), updating
/// containers, underlines, colours, sprites and transparent backgrounds.
/// </summary>
public class SpeakerTabUI : MonoBehaviour
{
    [Header("Speaker Tab")]
    public Toggle tab_A;
    public Toggle tab_B;
    public Toggle tab_C;

    public Color tabAColor;
    public Color tabBColor;

    public TMP_Text tabA_Lable;
    public TMP_Text tabB_Lable;
    public TMP_Text tabC_Lable;
    public Color tabALableColor;
    public Color tabBLableColor;

    [Header("Pool References")]
    [SerializeField] private SourcePool sourcePool;
    [SerializeField] private SurfacePool surfacePool;

    public GameObject container_A; // Speaker tab container
    public GameObject container_B; // Players tab container
    public GameObject container_C; // Walls tab container

    // This are for the border image color swapping tabs
    public Transform borderCenter;
    public Sprite selected_Sprite;
    public Sprite default_Sprite;

    public Transform transparentBg_A;
    public Transform transparentBg_B;
    public Transform transparentBg_C;

    public Transform tabALine;
    public Transform tabBLine;
    public Transform tabCLine;
    void Awake()
    {
        // This should swap the purple when choosing tab 1
        tab_A.onValueChanged.AddListener(UpdateTabAUI);

        // This should swap the purple when choosing tab 2
        tab_B.onValueChanged.AddListener(UpdateTabBUI);

        // This should swap the purple when choosing tab 3
        tab_C.onValueChanged.AddListener(UpdateTabCUI);
    }


    /// <summary>
    /// The pool refresh runs on every toggle event, both on and off, before the check below.
    /// </summary>
    public void UpdateTabAUI(bool toggleOn)
    {
        // I need to update all tabA UI items here
        sourcePool.UpdateAllTabAs();

        // "if it is on", change all the UI to reflect that
        if (tab_A.isOn == toggleOn)
        {
            // Container A items
            container_A.SetActive(true);
            container_B.SetActive(false);
            container_C.SetActive(false);

            // UI lines - this does not reference the menu, but the lines on the bottom of the menu window
            tabALine.gameObject.SetActive(true);
            tabBLine.gameObject.SetActive(false);
            tabCLine.gameObject.SetActive(false);

            // Tabs - Color
            tab_A.GetComponent<Image>().color = tabAColor;

            tab_B.GetComponent<Image>().color = tabBColor;
            tab_C.GetComponent<Image>().color = tabBColor;

            // Tabs - lables
            tabA_Lable.color = tabALableColor;

            tabB_Lable.color = tabBLableColor;
            tabC_Lable.color = tabBLableColor;

            // Transparent Background item
            borderCenter.localRotation = Quaternion.Euler(0,0,0);

            // BAckground
            tab_A.GetComponent<Image>().sprite = selected_Sprite;
            tab_B.GetComponent<Image>().sprite = default_Sprite;
            tab_C.GetComponent<Image>().sprite = default_Sprite;

            // Transparent Backgrounds - these are the objects on the tabs that let us see through the purple
            transparentBg_A.gameObject.SetActive(true);

            transparentBg_B.gameObject.SetActive(false);
            transparentBg_C.gameObject.SetActive(false);
        }
        else // This might not be necessary since we shouldn't be calling this function when toggling something off
        {
            container_A.SetActive(true);
            container_B.SetActive(false);
            container_C.SetActive(false);
        }

    }

    /// <summary>
    /// Same layout as UpdateTabAUI, but it refreshes the tab B rows and selects tab B.
    /// </summary>
    private void UpdateTabBUI(bool toggleOn)
    {
        // I need to update all tabB UI items here
        sourcePool.UpdateAllTabBs();

        // "if it is on", change all the UI to reflect that
        if (tab_B.isOn == toggleOn)
        {
            // Container B items
            container_A.SetActive(false);
            container_B.SetActive(true);
            container_C.SetActive(false);

            // UI lines
            tabALine.gameObject.SetActive(false);
            tabBLine.gameObject.SetActive(true);
            tabCLine.gameObject.SetActive(false);

            // Tabs
            tab_A.GetComponent<Image>().color = tabBColor;

            tab_B.GetComponent<Image>().color = tabAColor;
            tab_C.GetComponent<Image>().color = tabBColor;

            // Tabs - lables
            tabA_Lable.color = tabBLableColor;

            tabB_Lable.color = tabALableColor;
            tabC_Lable.color = tabBLableColor;

            // Transparent Background item, rotates the purple line
            borderCenter.localRotation = Quaternion.Euler(0, 180, 0);

            // Backgrounds - this changes the  purple
            tab_A.GetComponent<Image>().sprite = default_Sprite;
            tab_B.GetComponent<Image>().sprite = selected_Sprite;
            tab_C.GetComponent<Image>().sprite = default_Sprite;

            // Transparent Backgrounds -- this turns on and off the bit of the purple
            transparentBg_A.gameObject.SetActive(false);

            transparentBg_B.gameObject.SetActive(true);
            transparentBg_C.gameObject.SetActive(false);
        }
        else // This might not be necessary since we shouldn't be calling this function when toggling something off
        {
            container_A.SetActive(false);
            container_B.SetActive(true);
            container_C.SetActive(false);
        }
    }

    // This function has been made public so that we can call the function, but t
    // that the tab isn't on when we want to call it.  This is because the click
    // must be handled by the size adjustment of the wall
    public void UpdateTabCUI(bool toggleOn)
    {
        // I need to update all tabC UI items here
        surfacePool.UpdateAllTabCs();

        // "if it is on", change all the UI to reflect that
        if (tab_C.isOn == toggleOn)
        {
            // Container C items
            container_A.SetActive(false);
            container_B.SetActive(false);
            container_C.SetActive(true);

            // UI lines
            tabALine.gameObject.SetActive(false);
            tabBLine.gameObject.SetActive(false);
            tabCLine.gameObject.SetActive(true);

            // Tabs
            tab_A.GetComponent<Image>().color = tabBColor;

            tab_B.GetComponent<Image>().color = tabBColor;
            tab_C.GetComponent<Image>().color = tabAColor;

            // Tabs - lables
            tabA_Lable.color = tabBLableColor;

            tabB_Lable.color = tabBLableColor;
            tabC_Lable.color = tabALableColor;

            // Transparent Background item, rotates the purple line
            borderCenter.localRotation = Quaternion.Euler(0, 180, 0);

            // Backgrounds - this changes the  purple
            tab_A.GetComponent<Image>().sprite = default_Sprite;
            tab_B.GetComponent<Image>().sprite = default_Sprite;
            tab_C.GetComponent<Image>().sprite = selected_Sprite;

            // Transparent Backgrounds -- this turns on and off the bit of the purple
            transparentBg_A.gameObject.SetActive(false);

            transparentBg_B.gameObject.SetActive(false);
            transparentBg_C.gameObject.SetActive(true);
        }
        else // This might not be necessary since we shouldn't be calling this function when toggling something off
        {
            container_A.SetActive(false);
            container_B.SetActive(false);
            container_C.SetActive(true);
        }
    }
}
