/*
 * Sells a pack of one gem currency in exchange for another gem currency, both inside the game. A
 * purchase asks the store to take payCount of payGemType. When the store then activates the
 * product with active true, count units of gemType are added to the player's balance and running
 * total, and the gain is reported to analytics. Register prepares both currencies in the memento
 * up front. The listing shows both what is paid and what is gained, and the price never scales.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameGemPack : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string gemType;
        public int count;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        public ProductInGameGemPack(string sku, string gemType, int count, string payGemType, int payCount)
        {
            this.sku = sku;
            this.gemType = gemType;
            this.count = count;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameGemPack sku = " + sku + ", gemType = " + gemType + ", count = " + count +
                     ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        #region IRemoteConfigReceiver implementation

        /// <summary>
        /// Handles one remote key and returns false for unknown ones. Numeric values must be boxed
        /// as long and names as string, or the unboxing cast throws.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "gem_type":
                    gemType = (string)value;
                    break;
                case "count":
                    count = (int)(long)value;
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
            // Both currencies are prepared because Activate credits gemType while the purchase
            // charges payGemType.
            memento.CheckGemInit(gemType);
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // An activation with false changes nothing here.
            if (active)
            {
                // gems and absGems both grow by count; this method never lowers either one.
                memento.gems[gemType] += count;
                memento.absGems[gemType] += count;
                // Reported only for grants that actually happened, labelled with the product type
                // and sku.
                analytics.SourceVirtualResource(gemType, count, GetProductType(), GetSku());
            }
        }

        public string GetProductType()
        {
            // The type depends on the granted currency: a gemType of "coin" gives "coin_pack".
            return gemType + "_pack";
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetReferencePrice(double price)
        {

        }

        public double GetReferencePrice()
        {
            return 0;
        }

        public void SetReferenceCategory(string category) { }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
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

            // Only the first sale applies, and originalPrice records the price it replaced.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            // gainCount and gainType carry what the player receives, alongside the price and
            // currency paid.
            return new ProductListing()
            {
                sku = sku,
                displayPrice = payCount.ToString(),
                price = payCount,
                currency = payGemType,
                gainCount = count,
                gainType = gemType,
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
