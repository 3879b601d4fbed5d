/*
 * Describes a store product that switches a named feature on or off in the store memento. The sku
 * and feature come from the constructor and may be changed by remote config; the native store
 * fills display price, price, category and currency through UpdateListing, and GetListing reports
 * them with the remote reference price. A purchase only asks the store delegate to start buying
 * the sku, and the outcome arrives through Activate.
 */
namespace TaldeDex.Internal
{
	class ProductInAppFeature : IProduct, IRemoteConfigReceiver
	{

		public string sku;
		public string feature;
		public double referencePrice = 0.0;

		public string displayPrice;
		public double price;
		public string category;
		public string currency;

		public ProductInAppFeature(string sku, string feature)
		{
			this.sku = sku;
			this.feature = feature;
		}

		public override string ToString() {
			return "[ ProductInAppFeature sku = " + sku + ", feature = " + feature + ", referencePrice = " + 
				referencePrice + " ]";
		}

		// From remote config
		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{

			// Product properties
			switch(path[idx])
			{
				case "price":
					// Remote "price" sets the reference price; the listed price comes only from
					// the native store.
					referencePrice = System.Convert.ToDouble(value);
					break;
				case "feature":
					feature = (string) value;
					break;
				default:
					// Unknown names return false and change nothing.
					return false;
			}

			return true;
		}
			
		public void Register(IStoreImpl storeDelegate, Store.Memento memento)
		{
			// Registered with the flag false, where the gem and inventory packs pass true.
			storeDelegate.RegisterProduct(sku, false);
			memento.CheckFeatureInit(feature);
		}

		public bool CanPurchase(Store.Memento memento)
		{
			return true;
		}

		public void Activate(Store.Memento memento, bool active, Analytics analytics)
		{
			// Follows the active flag both ways, so a deactivation switches the feature off again.
			memento.features[feature] = active;
		}

		public string GetProductType()
		{ 
			return "feature"; 
		}

		public string GetSku()
		{
			return sku;
		}

		public string GetCategory()
		{
			return category;
		}

		public void SetReferencePrice(double price)
		{
			referencePrice = price;
		}
		public void SetReferenceCategory(string category)
		{
			this.category = category;
		}

		public double GetReferencePrice()
		{
			return referencePrice;
		}

		// Purchasing
		public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
		{
			storeDelegate.StartPurchase(sku);
			return true;
		}

		// From native store
		public void UpdateListing(MessageProductListing msg)
		{
			displayPrice = msg.displayPrice;
			price = msg.price;
			category = msg.category;
			currency = msg.currency;
		}

		// Sales support
		public void SetOnSale(double salePrice)
		{

		}

		public ProductListing GetListing()
		{
			// onSale is always false, and the price factor stays at 1 for this product.
			return new ProductListing
			{
				sku = this.sku,
				displayPrice = displayPrice,
				price = price,
				category = category,
				currency = currency,
				onSale = false,
				referencePrice = referencePrice
			};
		}


		public void ResetPriceFactor(float factor = 1.0f)
		{

		}

		public float GetPriceFactor()
		{
			return 1;
		}
	}
}
