// Stand-in for Unity UI's UnityEngine.UI.Selectable: holds its state, handles no input.
namespace UnityEngine.UI {
	public class Selectable : MonoBehaviour {
		public SpriteState spriteState { get; set; }
		public bool interactable { get; set; } = true;
	}
}
