// Stand-in for Unity UI's UnityEngine.UI.Graphic: holds its colour, draws nothing.
namespace UnityEngine.UI {
	public abstract class Graphic : MonoBehaviour {
		public virtual Color color { get; set; } = Color.white;
	}
}
