/*
 * Sells a permanent unlock of a named feature flag for a fixed gem price. Register prepares both
 * the feature and the pay currency in the memento. purchaseIntent refuses when the feature is
 * already on; otherwise it asks the store to take payCount gems and activate this product, and
 * Activate then writes the flag. The price has no multiplier: GetPriceFactor is fixed at 1 and
 * ResetPriceFactor does nothing. Remote config can change the feature name, currency or price, or
 * apply one sale.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameFeature : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string feature;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        public ProductInGameFeature(string sku, string feature, string payGemType, int payCount)
        {
            this.sku = sku;
            this.feature = feature;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameFeature sku = " + sku + ", feature = " + feature + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        #region IRemoteConfigReceiver implementation

        /// <summary>
        /// Returns false for keys it does not handle. Numbers must arrive boxed as long and names
        /// as string, or the unboxing cast throws.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "feature":
                    feature = (string)value;
                    break;
                case "pay_gem_type":
                    payGemType = (string)value;
                    break;
                case "pay_count":
                    payCount = (int)(long)value;
                    break;
                case "sale_price":
                    SetOnSale((int)(long)value);
                    break;
                default:
                    return false;
            }

            return true;
        }

        #endregion

        #region IProduct implementation

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            // Prepares memento entries for the feature and the pay currency at registration,
            // before any purchase uses them.
            memento.CheckFeatureInit(feature);
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Writes the active flag directly, so an activation with false turns the feature off.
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

        public void SetReferencePrice(double price) { }

        public void SetReferenceCategory(string category) { }

        public double GetReferencePrice()
        {
            return 0;
        }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
            // A feature that is already active returns false and no gems are taken.
            if (store.IsFeatureActive(feature))
            {
                return false;
            }

            store.ConsumeGemsToActivateProduct(payGemType, payCount, this);

            return true;
        }

        public void UpdateListing(MessageProductListing msg)
        {
        }

        public void SetOnSale(double salePrice)
        {
            if (onSale)
            {
                return;
            }

            // Keeps the pre-sale price for the listing. onSale stays true afterwards, so only the
            // first sale price is ever applied.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            // The listed price equals payCount exactly, since this product has no scaling.
            return new ProductListing()
            {
                sku = sku,
                displayPrice = payCount.ToString(),
                price = payCount,
                currency = payGemType,
                onSale = onSale,
                originalPrice = originalPrice
            };
        }

        public void ResetPriceFactor(float factor = 1f) { }

        public float GetPriceFactor()
        {
            return 1f;
        }

        #endregion
	}
}
