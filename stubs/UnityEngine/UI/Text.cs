// Stand-in for Unity UI's UnityEngine.UI.Text: holds its text, draws nothing.
namespace UnityEngine.UI {
	public class Text : Graphic {
		public virtual string text { get; set; } = "";
	}
}
