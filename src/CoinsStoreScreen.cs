using System;

public class CoinsStoreScreen : SimpleScreenCanvas {
	public static void CalculateRequiredGemsAndProductCount(int requiredCoins, out int gemsRequired, out int numProducts) {
		throw new NotImplementedException("[screens]");
	}
}
