/*
 * Base for menus; each subclass supplies its own UpdateMenu refresh.
 */
using UnityEngine;
public abstract class MenuTemplate : MonoBehaviour {
  public abstract void UpdateMenu();
}
