// Stand-in for UnityEngine.ScriptableObject: a data asset that the objects referring to it share, clones too.
namespace UnityEngine {
	public class ScriptableObject : Object {
	}
}
