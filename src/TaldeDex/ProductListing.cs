/*
 * Plain data for one product: its identifiers, prices as display text and as numbers, gain and
 * inventory counts, and a sale flag, with no logic.
 */
namespace TaldeDex {
	public class ProductListing {
		public string sku;
		public string displayPrice;
		public double price;
		public string category;
		public string currency;
		public int gainCount;
		public string gainType;
		public int inventoryPacks;
		public int inventoryCount;
		public bool onSale;
		public double originalPrice;
		public double referencePrice;
	}
}
