using System;

public class GenieDialogMng : Singleton<GenieDialogMng> {
	public enum DialogTypes { Standard }

	public void SiwtchTextOrShowDialog(DialogTypes type, string text) { throw new NotImplementedException("[vases]"); }

	public void ResetToOriginalDialogText() { throw new NotImplementedException("[vases]"); }
}
