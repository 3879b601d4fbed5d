// Stand-in for Unity UI's UnityEngine.UI.Image: holds its sprite, draws nothing.
namespace UnityEngine.UI {
	public class Image : Graphic {
		public Sprite sprite { get; set; }
	}
}
