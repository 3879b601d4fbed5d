/*
 * Store backend contract: register products, init, check readiness, purchase, restore, and request
 * a review.
 */
namespace TaldeDex.Internal {
	public interface IStoreImpl {
		void RegisterProduct(string sku, bool consumable);
		void Init();
		bool IsReady();
		void StartPurchase(string sku);
		void RestorePurchases();
		void RequestReview();
	}
}
