// Stand-in for UnityEngine.Sprite: a blank placeholder, nothing is drawn.
namespace UnityEngine {
	public class Sprite : Object {
	}
}
