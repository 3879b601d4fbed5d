using System;
using UnityEngine;

public class UIWidgetMaker : Singleton<UIWidgetMaker> {
	public Canvas canvas;

	bool screenLocked;

	public bool IsScreenLocked() { return screenLocked; }

	public void LockScreen(bool locked) { screenLocked = locked; }

	public GameObject MakeFloatingPriceTagBlackCoins(Transform parent) { throw new NotImplementedException("[screens]"); }

	public GameObject MakeFloatingPriceTagGems(Transform parent) { throw new NotImplementedException("[screens]"); }

	public void MakeFuseFailedLabel() { throw new NotImplementedException("[screens]"); }

	public GameObject MakeCurrencyLabel(Transform origin) { throw new NotImplementedException("[screens]"); }

	public GameObject MakeRewardInfoLabel(Transform origin) { throw new NotImplementedException("[screens]"); }

	public GameObject MakeOverButton(Action onTap) { throw new NotImplementedException("[screens]"); }

	public GameObject MakeRewardAvatarUI(AvatarSettings settings, RewardAvatarCloud cloud, Color color) { throw new NotImplementedException("[screens]"); }

	public void MakeDialog(string text, Action<DialogScreen.ExitState> callback, string positiveKey, string negativeKey, bool showPositive, bool showNegative) {
		throw new NotImplementedException("[screens]");
	}

	public void MakeStoreScreen(double requiredCoins = 0, double requiredGems = 0, StoreScreen.Callback callback = null) {
		throw new NotImplementedException("[screens]");
	}

	public void MakeCoinsStoreScreen(int requiredCoins, StoreScreen.Callback callback) { throw new NotImplementedException("[screens]"); }
}
