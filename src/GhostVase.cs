/*
 * Shows a localized genie line for two seconds when this vase is opened, then restores the genie's
 * original text. It never counts as open, pays nothing and leaves the checkout callback uncalled.
 * Open starts a coroutine that performs the restore, and the stored coroutine handle stops a
 * second Open from stacking another timer.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Prints a dialog for a few seconds.
/// </summary>
public class GhostVase : Vase {
	private const string GHOST_VASE_DIALOG = "GHOST_VASE_DIALOG";
	private const float DIALOG_TIME = 2f;
	/// <summary>
	/// Non-null from Open until RestoreDialog finishes, and Open checks it to tell whether a
	/// restore is still pending.
	/// </summary>
	private Coroutine dialogCoroutine;

	public override void Open() {
		// A tap within the two-second window is ignored, so only one restore timer runs.
		if (dialogCoroutine != null) {
			return;
		}

		string ghostDialogText = TaldeDex.Services.GetInstance().GetI18NSupport()
			.LocalizeString (GHOST_VASE_DIALOG);

		GenieDialogMng genieDialogMng = Singleton<GenieDialogMng>.Instance;
		genieDialogMng.SiwtchTextOrShowDialog (GenieDialogMng.DialogTypes.Standard, ghostDialogText);
		dialogCoroutine = StartCoroutine (RestoreDialog (genieDialogMng));
	}

	private IEnumerator RestoreDialog(GenieDialogMng genieDialogMng) {
		yield return new WaitForUnscaledSeconds (DIALOG_TIME);
		genieDialogMng.ResetToOriginalDialogText ();
		// Clearing the handle after the reset lets the next Open show the dialog again.
		dialogCoroutine = null;
	}

	public override void Close() { }

	public override bool IsOpen() { return false; }

	protected override string GetCurrency() { return "coins"; }

	protected override IEnumerator OpenVase() { yield break; }

	public override bool CloudsVisibles() { return false; }

	public override bool CanCheckout() { return true;}

	public override void Checkout(ShoppingCart.CheckoutCallback callback) {}
}
