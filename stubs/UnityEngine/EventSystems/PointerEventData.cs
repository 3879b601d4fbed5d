// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: the pointer's screen position.
namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position { get; set; }
	}
}
