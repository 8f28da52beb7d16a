// Stand-in for the Unity engine (headless, no rendering): UnityEngine.EventSystems.
// There is no event system here: the example sends pointer events to the handlers itself.
namespace UnityEngine.EventSystems
{
    /// Base of every UI component.
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// True while the component is enabled and its object is active in the hierarchy.
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }

    /// What a pointer event carries; the scripts read nothing from it.
    public class PointerEventData : BaseEventData { }
}
