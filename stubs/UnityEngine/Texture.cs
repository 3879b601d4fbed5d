// Stand-in for UnityEngine.Texture: a size holder, nothing is drawn.
namespace UnityEngine {
	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
