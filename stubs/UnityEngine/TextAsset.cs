// Stand-in for UnityEngine.TextAsset: the text of a file under Resources/.
namespace UnityEngine {
	public class TextAsset : Object {
		public string text { get; }

		public TextAsset(string text) { this.text = text; }
	}
}
