// Stand-in for UnityEngine.Material: a placeholder, nothing is drawn.
namespace UnityEngine {
	public class Material : Object {
		public Material(Material source) { }
	}
}
