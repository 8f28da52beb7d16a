/*
 * Recolors an icon and an optional label according to currentToggle. In HOVER mode the pointer
 * handlers drive the colors: entering or pressing sets the text to blackColor, leaving sets it
 * back to pressedColor, and the icon stays whiteColor. In NONE mode, Update polls the Toggle on
 * the same GameObject every frame and paints text and icon blackColor when on and pressedColor
 * when off. Any other ToggleType value leaves the colors alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class MuteToggleButton : MonoBehaviour , IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image icon;
    [SerializeField] private Sprite pressedSprite;
    [SerializeField] private Sprite normalSprite;

    [SerializeField] public ToggleType currentToggle;

    [SerializeField] public Color pressedColor;
    [SerializeField] public Color blackColor;
    [SerializeField] public Color whiteColor;

    private Toggle toggle;

    void Awake()
    {
        // Fetched once in Awake. Update relies on it in NONE mode, so the GameObject needs a
        // Toggle component.
        toggle = this.GetComponent<Toggle>();
    }

    void OnEnable()
    {
        // Each activation resets the sprite and applies the starting colors for the current mode.
        icon.sprite = normalSprite;

        switch (currentToggle)
        {
            case ToggleType.HOVER:
                icon.color = whiteColor;
                // A missing label is allowed in HOVER mode: the icon is still colored before the
                // early return.
                if (text == null)
                {
                    return;
                }
                text.color = pressedColor;
                break;
            case ToggleType.NONE:
                text.color = pressedColor;
                icon.color = pressedColor;
                break;
            default:
                break;
        }
    }

    public void OnButtonClick()
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                icon.color = whiteColor;
                if (text == null)
                {
                    return;
                }
                text.color = blackColor;
                break;
            default:
                break;
        }
    }

    public void ResetTextColor()
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                icon.color = whiteColor;
                if (text == null)
                {
                    return;
                }
                text.color = blackColor;
                break;
            default:
                break;
        }
    }

    public void ResetColor()
    {
        icon.color = pressedColor;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonClick();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ResetTextColor();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                // Hovering activates the icon object, and no handler in this class deactivates it
                // again.
                icon.gameObject.SetActive(true);
                if (text == null)
                {
                    return;
                }
                text.color = blackColor;
                break;
            default:
                break;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                // Leaving restores the label to pressedColor, the same color OnEnable gives it.
                if (text == null)
                {
                    return;
                }
                text.color = pressedColor;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        switch (currentToggle)
        {
            case ToggleType.HOVER:
                break;
            case ToggleType.NONE:
                // Polling every frame keeps the colors in step with isOn however the toggle
                // changes, not only when it changes through pointer input.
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
            default:
                break;
        }
    }
}
