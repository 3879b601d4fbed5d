using System;

public class CoinGiver : Singleton<CoinGiver> {
	public void GiveCoins(int amount) { throw new NotImplementedException("[screens]"); }

	public void GiveGems(int amount, bool fromReward = false) { throw new NotImplementedException("[screens]"); }

	public void SaveCurrencyToStore() { throw new NotImplementedException("[screens]"); }
}
