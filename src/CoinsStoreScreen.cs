using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells the coins missing for a purchase as coin packs paid with gems. On exit the callback learns
/// whether the coins are there now.
/// </summary>
public class CoinsStoreScreen : SimpleScreenCanvas {
	const string COINS = "coins";

	[SerializeField]
	Text packsText;
	[SerializeField]
	Text gemsText;

	StoreScreen.Callback closeCallback;
	int requiredCoins;
	int numProducts;

	/// <summary>
	/// The coin packs that cover the coins missing from the balance, and their price in gems.
	/// </summary>
	public static void CalculateRequiredGemsAndProductCount(int requiredCoins, out int gemsRequired, out int numProducts) {
		IStore store = Services.GetInstance().GetStore();
		ProductListing pack = store.GetProductListing(StoreParams.GetSKU("coinsPack1"));
		int missing = Mathf.Max(0, requiredCoins - store.GetVCCount(COINS));
		numProducts = Mathf.CeilToInt(missing / (float)pack.gainCount);
		gemsRequired = numProducts * Mathf.RoundToInt((float)pack.price);
	}

	public void Setup(int requiredCoins, StoreScreen.Callback closeCallback) {
		this.requiredCoins = requiredCoins;
		this.closeCallback = closeCallback;
		int gemsRequired;
		CalculateRequiredGemsAndProductCount(requiredCoins, out gemsRequired, out numProducts);
		packsText.text = numProducts.ToString();
		gemsText.text = gemsRequired.ToString();
	}

	/// <summary>
	/// The buy button: buys the packs and closes.
	/// </summary>
	public void Buy() {
		IStore store = Services.GetInstance().GetStore();
		string sku = StoreParams.GetSKU("coinsPack1");
		for (int i = 0; i < numProducts; i++) {
			store.StartPurchase(sku);
		}
		RemoveScreen();
	}

	protected override void OnExit(Vector2 transitionDir) {
		base.OnExit(transitionDir);
		if (closeCallback != null) {
			closeCallback(Services.GetInstance().GetStore().GetVCCount(COINS) >= requiredCoins);
			closeCallback = null;
		}
	}
}
