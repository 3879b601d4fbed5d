/*
 * Store product contract working against Store.Memento: register with a store implementation,
 * check and activate purchases, report sku and type, and manage reference, sale and listing prices
 * plus a price factor that ResetPriceFactor sets to 1 by default.
 */
namespace TaldeDex.Internal {
	public interface IProduct {
		void Register(IStoreImpl storeDelegate, Store.Memento memento);
		bool CanPurchase(Store.Memento memento);
		void Activate(Store.Memento memento, bool active, Analytics analytics);
		string GetProductType();
		string GetSku();
		void SetReferencePrice(double price);
		void SetReferenceCategory(string category);
		double GetReferencePrice();
		bool purchaseIntent(Store store, IStoreImpl storeDelegate);
		void UpdateListing(MessageProductListing msg);
		void SetOnSale(double salePrice);
		ProductListing GetListing();
		void ResetPriceFactor(float factor = 1f);
		float GetPriceFactor();
	}
}
