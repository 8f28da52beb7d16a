/*
 * Recolors a UI toggle's label and icon from pointer events and per-frame checks, with the
 * behavior picked by currentToggle. HOVER shows the icon on pointer enter, swaps to the pressed
 * sprite on pointer down, restores the normal sprite and hides the icon on release, and hides it
 * on exit. NONE mirrors the sibling Toggle's isOn into text and icon colors every frame. CLICK and
 * CLICK_WITH_ICON have no case in any switch here, so only ResetColor affects them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//this script is attached to the parent of your Image icon and the text field
public enum ToggleType
{
    HOVER,
    NONE,
    CLICK,
    CLICK_WITH_ICON
}

public class ToggleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public ToggleType currentToggle;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image icon;

    [SerializeField] private Sprite pressedSprite;
    [SerializeField] private Sprite normalSprite;
    [SerializeField] public Color pressedColor;
    [SerializeField] public Color blackColor;
    /// <summary>
    /// Taken from the same GameObject in Awake; the NONE branch of Update reads it and text every
    /// frame, so both must be present for NONE.
    /// </summary>
    private Toggle toggle;


    private void Awake()
    {
        toggle = GetComponent<Toggle>();
    }
    private void OnEnable()
    {//the icon color is reset to white whenever the tab is opened/closed. Be sure to set the icon to white color when
        //the toggle is true
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                icon.color = Color.white;
                // A missing text field ends the method early, after the icon has already been
                // updated.
                if (text == null)
                {
                    return;
                }
                text.color = pressedColor;
                break;
            case ToggleType.NONE:
                // NONE starts in the off colors here; Update corrects them on the next frame if
                // the toggle is on.
                text.color = pressedColor;
                icon.color = pressedColor;
                break;
        }



    }
    public void OnButtonClick()
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                { 
                icon.color = Color.white;
                icon.sprite = pressedSprite;
                if (text == null)
                {
                    return;
                }
                // Pressing keeps the text black, the color pointer enter already set, while the
                // sprite changes.
                text.color = blackColor;
                break;
            }
        }
    }

    public void ResetTextColor()
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                {
                    icon.color = Color.white;
                    icon.sprite = normalSprite;
                    if (text == null)
                    {
                        return;
                    }
                    text.color = blackColor;
                    break;
                }
        }
    }
    /// <summary>
    /// Sets the icon to pressedColor for any toggle type, unlike the other methods.
    /// </summary>
    public void ResetColor() { icon.color = pressedColor; }

    #region Pointer_Down
    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonClick();


    }
    #endregion
    #region Pointer_Up
    public void OnPointerUp(PointerEventData eventData)
    {
        ResetTextColor();
        // Only HOVER shows the icon on enter, so only HOVER hides it on release.
        if (currentToggle == ToggleType.HOVER)
        {
            icon.gameObject.SetActive(false);
        }

    }
    #endregion
    #region Pointer_Enter
    public void OnPointerEnter(PointerEventData eventData)//mouseover
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                {
                    icon.gameObject.SetActive(true);
                    if (text == null)
                    {
                        return;
                    }
                    text.color = blackColor;

                    break;
                }
        }
    }
    #endregion
    #region Pointer_Exit
    public void OnPointerExit(PointerEventData eventData)//when mouse exits
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                {
                    icon.gameObject.SetActive(false);
                    if (text == null)
                    {
                        return;
                    }
                    text.color = pressedColor;

                    break;
                }
        }
    }
    #endregion  

    /// <summary>
    /// Rewrites both colors every frame rather than on change, so colors set elsewhere on a NONE
    /// button are overwritten by the next frame.
    /// </summary>
    private void Update()
    {
        switch (currentToggle)
        {
            case ToggleType.NONE:
                {
                    if (toggle.isOn)
                    {
                        text.color = blackColor;
                        icon.color = blackColor;
                    }
                    else
                    {
                        text.color = pressedColor;
                        icon.color = pressedColor;
                    }
                    break;

                }
        }
    }



}
