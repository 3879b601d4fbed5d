using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// Gives coins and gems for free: each gift is an in-game pack of that amount bought for nothing, so the
/// store credits the balance, tells analytics where it came from and the counters follow.
/// </summary>
public class CoinGiver : Singleton<CoinGiver> {
	public void GiveCoins(int amount) { Give("gift.coins", "coins", amount); }

	// A reward jar's gems are told apart from the other gifts by their sku.
	public void GiveGems(int amount, bool fromReward = false) { Give(fromReward ? "reward.gems" : "gift.gems", "gems", amount); }

	void Give(string sku, string currency, int amount) {
		Store store = (Store)Services.GetInstance().GetStore();
		// Paid in coins: a gems payment could set off the gem batch.
		store.RegisterProduct(new ProductInGameGemPack(sku, currency, amount, "coins", 0));
		store.StartPurchase(sku);
	}

	public void SaveCurrencyToStore() {
		Services.GetInstance().GetPersistentStorage().SaveAll();
	}
}
