// Stand-in for the Unity engine's pointer events (UnityEngine.EventSystems): the handler
// interfaces the scripts implement and the event data the start hands them.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
