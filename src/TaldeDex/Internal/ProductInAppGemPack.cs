/*
 * Describes a store product that adds a fixed count of one gem type to the store memento when a
 * purchase activates. Remote config can change the reference price, gem type and count, and the
 * native store fills display price, price and currency. Activate credits both the gems and absGems
 * totals and reports the gain to analytics.
 */
namespace TaldeDex.Internal
{
	class ProductInAppGemPack : IProduct, IRemoteConfigReceiver
	{

		public string sku;
		public string gemType;
		public int count = 0;
		public double referencePrice = 0.0;

		public string displayPrice;
		public double price;
		public string category;
		public string currency;

		public ProductInAppGemPack(string sku, string gemType, int count)
		{
			this.sku = sku;
			this.gemType = gemType;
			this.count = count;
		}

		public override string ToString() {
			return "[ ProductInAppGemPack sku = " + sku + ", referencePrice = " + referencePrice + 
				", gemType = " + gemType + ", count = " + count + " ]";
		}

		// From remote config
		public bool UpdateParamFromRemote(string[] path, int idx, object value)
		{

			// Product properties
			switch(path[idx])
			{
				case "price":
					referencePrice = System.Convert.ToDouble(value);
					break;
				case "gem_type":
					gemType = (string) value;
					break;
				case "count":
					// MiniJSON gives integers as long, so the value is unboxed as long before
					// narrowing to int.
					count = (int) (long) value;
					break;
				default:
					return false;
			}

			return true;
		}
			
		public void Register(IStoreImpl storeDelegate, Store.Memento memento)
		{
			// Prepares the memento entry for gemType while registering the sku.
			storeDelegate.RegisterProduct(sku, true);
			memento.CheckGemInit(gemType);
		}

		public bool CanPurchase(Store.Memento memento)
		{
			return true;
		}

		public void Activate(Store.Memento memento, bool active, Analytics analytics)
		{
			if (active)
			{
				// Only an activation credits gems; a deactivation leaves the totals unchanged.
				memento.gems[gemType] += count;
				memento.absGems[gemType] += count;
				// Reported with the product type built below, e.g. gem type "gold" gives
				// "gold_pack".
				analytics.SourceVirtualResource(gemType, count, GetProductType(), GetSku());
			}
		}

		public string GetProductType()
		{ 
			return gemType + "_pack"; 
		}

		public string GetSku()
		{
			return sku;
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
			// Category is not taken from the listing; it changes only through
			// SetReferenceCategory.
			displayPrice = msg.displayPrice;
			price = msg.price;
			currency = msg.currency;
		}

		// Sales support
		public void SetOnSale(double salePrice)
		{

		}

		public ProductListing GetListing()
		{
			// The listing carries the gem gain but no category.
			return new ProductListing
			{
				sku = this.sku,
				displayPrice = displayPrice,
				price = price,
				currency = currency,
				gainCount = count,
				gainType = gemType,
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
