using UnityEngine;

/// <summary>
/// Lets anyone in the scene make the genie say a line for a while: the first switch remembers what
/// the dialog showed, and the reset puts it back.
/// </summary>
public class GenieDialogMng : Singleton<GenieDialogMng> {
	public enum DialogTypes { Standard }

	[SerializeField]
	private GenieDialog dialog;

	private string originalText;
	private bool switched;

	public void SiwtchTextOrShowDialog(DialogTypes type, string text) {
		if (!switched) {
			originalText = dialog.CurrentText;
			switched = true;
		}
		dialog.ShowDialog(text, 0);
	}

	public void ResetToOriginalDialogText() {
		if (!switched) {
			return;
		}
		switched = false;
		if (string.IsNullOrEmpty(originalText)) {
			dialog.ClearDialog();
		} else {
			dialog.ShowDialog(originalText, 0);
		}
	}
}
