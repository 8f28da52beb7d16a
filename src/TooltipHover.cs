/*
 * Shows a tooltip object while the pointer is over this element and hides it on exit, coloring its
 * text by the state of the Toggle on the same GameObject: hoverEnter_Color when on,
 * hoverExit_Color when off. Click, enter and exit all recheck the color.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TooltipHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

	public GameObject hover_Text;

	public Color hoverEnter_Color;
	public Color hoverExit_Color;
	Toggle toggles;
	private void Start()
	{
		// Requires a Toggle on this GameObject; every handler reads its isOn.
		toggles = GetComponent<Toggle>();
	}

    public void OnPointerClick(PointerEventData eventData)
    {
		if (toggles.isOn)
		{
			hover_Text.GetComponent<TMP_Text>().color = hoverEnter_Color;
		}
		else
		{
            hover_Text.GetComponent<TMP_Text>().color = hoverExit_Color;
        }
	}

    public void OnPointerEnter (PointerEventData eventData)
	{
		hover_Text.SetActive (true);
        if (toggles.isOn)
        {
            hover_Text.GetComponent<TMP_Text>().color = hoverEnter_Color;
        }
        else
        {
            hover_Text.GetComponent<TMP_Text>().color = hoverExit_Color;
        }
	}


	public void OnPointerExit (PointerEventData eventData)
	{
		hover_Text.SetActive (false);
        if (toggles.isOn)
        {
            hover_Text.GetComponent<TMP_Text>().color = hoverEnter_Color;
        }
        else
        {
            hover_Text.GetComponent<TMP_Text>().color = hoverExit_Color;
        }
	}
        
	
}
