// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (no member is read).
namespace UnityEngine.EventSystems {
	public class PointerEventData { }
}
