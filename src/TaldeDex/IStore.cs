namespace TaldeDex {
	public interface IStore {
		int GetVCCount(string gemType);
		ProductListing GetProductListing(string sku);
		bool CanPurchase(string sku);
		void StartPurchase(string sku);
		void ResetProductPriceFactor(string sku);
		IGameTimer GetTimer(string timerId);
	}
}
