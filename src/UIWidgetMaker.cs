using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the UI's widgets from their prefabs: floating price tags, labels, the full-screen button, the
/// reward avatar's panel, and the dialog and store screens. It also locks the screen against taps.
/// </summary>
public class UIWidgetMaker : Singleton<UIWidgetMaker> {
	const float FUSE_FAILED_LABEL_TIME = 3f;

	public Canvas canvas;

	[SerializeField]
	GameObject floatingPriceTagBlackCoinsPrefab;
	[SerializeField]
	GameObject floatingPriceTagGemsPrefab;
	[SerializeField]
	GameObject fuseFailedLabelPrefab;
	[SerializeField]
	GameObject currencyLabelPrefab;
	[SerializeField]
	GameObject rewardInfoLabelPrefab;
	[SerializeField]
	GameObject overButtonPrefab;
	[SerializeField]
	GameObject rewardAvatarUIPrefab;
	[SerializeField]
	DialogScreen dialogScreenPrefab;
	[SerializeField]
	StoreScreen storeScreenPrefab;
	[SerializeField]
	CoinsStoreScreen coinsStoreScreenPrefab;

	bool screenLocked;

	public bool IsScreenLocked() { return screenLocked; }

	public void LockScreen(bool locked) { screenLocked = locked; }

	public GameObject MakeFloatingPriceTagBlackCoins(Transform parent) { return MakeTag(floatingPriceTagBlackCoinsPrefab, parent); }

	public GameObject MakeFloatingPriceTagGems(Transform parent) { return MakeTag(floatingPriceTagGemsPrefab, parent); }

	GameObject MakeTag(GameObject prefab, Transform parent) {
		GameObject tag = Pool.Instantiate(prefab);
		tag.transform.SetParent(parent, false);
		return tag;
	}

	/// <summary>
	/// Shows for as long as the fused avatars take to come back.
	/// </summary>
	public void MakeFuseFailedLabel() {
		StartCoroutine(ShowFor(OnCanvas(fuseFailedLabelPrefab), FUSE_FAILED_LABEL_TIME));
	}

	IEnumerator ShowFor(GameObject widget, float seconds) {
		yield return new WaitForSecondsRealtime(seconds);
		Pool.Destroy(widget);
	}

	/// <summary>
	/// Starts at origin's place on the canvas, at scale 0; the caller moves and grows it.
	/// </summary>
	public GameObject MakeCurrencyLabel(Transform origin) {
		GameObject label = AtOrigin(currencyLabelPrefab, origin);
		label.transform.localScale = Vector3.zero;
		return label;
	}

	public GameObject MakeRewardInfoLabel(Transform origin) { return AtOrigin(rewardInfoLabelPrefab, origin); }

	GameObject AtOrigin(GameObject prefab, Transform origin) {
		GameObject widget = OnCanvas(prefab);
		widget.transform.position = Utils.WorldToCanvas(origin.position, canvas);
		return widget;
	}

	GameObject OnCanvas(GameObject prefab) {
		GameObject widget = Pool.Instantiate(prefab);
		widget.transform.SetParent(canvas.transform, false);
		return widget;
	}

	/// <summary>
	/// A button over the whole screen that calls onTap when tapped.
	/// </summary>
	public GameObject MakeOverButton(Action onTap) {
		GameObject overButton = OnCanvas(overButtonPrefab);
		Button button = overButton.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => onTap());
		return overButton;
	}

	public GameObject MakeRewardAvatarUI(AvatarSettings settings, RewardAvatarCloud cloud, Color color) {
		GameObject panel = OnCanvas(rewardAvatarUIPrefab);
		panel.GetComponent<AvatarRewardStatsUI>().Setup(settings, cloud, color);
		return panel;
	}

	public void MakeDialog(string text, Action<DialogScreen.ExitState> callback, string positiveKey, string negativeKey, bool showPositive, bool showNegative) {
		ScreenCanvas.AddScreen(dialogScreenPrefab).Setup(text, callback, positiveKey, negativeKey, showPositive, showNegative);
	}

	public void MakeStoreScreen(double requiredCoins = 0, double requiredGems = 0, StoreScreen.Callback callback = null) {
		ScreenCanvas.AddScreen(storeScreenPrefab).Setup(requiredCoins, requiredGems, callback);
	}

	public void MakeCoinsStoreScreen(int requiredCoins, StoreScreen.Callback callback) {
		ScreenCanvas.AddScreen(coinsStoreScreenPrefab).Setup(requiredCoins, callback);
	}
}
