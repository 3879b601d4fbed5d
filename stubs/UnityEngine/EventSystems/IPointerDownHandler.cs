// Stand-in for Unity's UnityEngine.EventSystems.IPointerDownHandler.
namespace UnityEngine.EventSystems {
	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}
}
