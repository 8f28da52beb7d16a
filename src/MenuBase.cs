using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides should call the base or activate the object themselves, otherwise opening the menu
/// leaves it hidden.
/// </summary>
public class MenuBase : MonoBehaviour
{
    // This is just the base menu class that will be inherited by all other menus. This class holds its base class functions to be overridden
    // Called by MenuManager when you open a window
    public virtual void OnMenuOpen()
    {
        this.gameObject.SetActive(true);
    }

    // Called by MenuManager when you close a menu
    public virtual void OnMenuClose()
    {
        this.gameObject.SetActive(false);
    }
}
