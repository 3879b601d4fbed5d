/*
 * Describes a store product that adds packs times count units of inventory, keyed by its own sku,
 * when activated. Remote config can change the reference price, packs and count, and the native
 * store fills display price, price and currency.
 */
namespace TaldeDex.Internal
{
	class ProductInAppInventory : IProduct, IRemoteConfigReceiver
	{

		public string sku;
		public int packs = 0;
		public int count = 0;
		public double referencePrice = 0.0;

		public string displayPrice;
		public double price;
		public string category;
		public string currency;

		public ProductInAppInventory(string sku, int packs, int count)
		{
			this.sku = sku;
			this.packs = packs;
			this.count = count;
		}

		public override string ToString() {
			return "[ ProductInAppInventory sku = " + sku + ", packs = " + packs + ", count = " + count + " ]";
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
				case "packs":
					// MiniJSON integers arrive as long, hence the double cast.
					packs = (int) (long) value;
					break;
				case "count":
					count = (int) (long) value;
					break;
				default:
					return false;
			}

			return true;
		}
			
		public void Register(IStoreImpl storeDelegate, Store.Memento memento)
		{
			// No memento entry is prepared; AddInventory receives the sku at activation.
			storeDelegate.RegisterProduct(sku, true);
		}

		public bool CanPurchase(Store.Memento memento)
		{
			return true;
		}

		public void Activate(Store.Memento memento, bool active, Analytics analytics)
		{
			// Ignores the active flag; a product of zero or less adds nothing, e.g. 3 packs of 5
			// add 15 while 0 packs add none.
			if (packs * count > 0)
			{
				memento.AddInventory(sku, packs * count);
			}
		}

		public string GetProductType()
		{ 
			return "inventory"; 
		}

		public string GetSku()
		{
			return sku;
		}

		public void SetReferencePrice(double price)
		{
			referencePrice = price;
		}
		public double GetReferencePrice()
		{
			return referencePrice;
		}

		public void SetReferenceCategory(string category)
		{
			this.category = category;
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
			// Category is not taken from the listing here.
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
			return new ProductListing
			{
				sku = this.sku,
				displayPrice = displayPrice,
				price = price,
				currency = currency,
				inventoryPacks = packs,
				inventoryCount = count,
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
