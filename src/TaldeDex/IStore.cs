using System;

namespace TaldeDex {
	public interface IStore {
		int GetVCCount(string gemType);
		ProductListing GetProductListing(string sku);
		bool CanPurchase(string sku);
		void StartPurchase(string sku);
		void ResetProductPriceFactor(string sku);
		IGameTimer GetTimer(string timerId);
		// A balance changed: the currency and its new balance.
		event Action<string, int> OnBalanceChanged;
		// A purchase completed, by sku.
		event Action<string> OnPurchaseCompleted;
		// A purchase failed, by sku.
		event Action<string> OnPurchaseFailed;
	}
}
