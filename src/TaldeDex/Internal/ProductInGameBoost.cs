/*
 * Sells a boost paid for in an in-game gem currency whose price climbs each time it is activated.
 * Construction or remote config sets the base price (payCount), the pay currency and the step.
 * Each Activate adds the step to a private multiplier. CalcPayCount gives the ceiling of base
 * times multiplier and feeds both purchaseIntent and GetListing. Register only prepares the pay
 * currency in the memento, and ResetPriceFactor lets the caller set the multiplier back.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameBoost : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        public float priceIncrementFactor;
        /// <summary>
        /// Multiplier on payCount that starts at 1 and changes only through Activate or
        /// ResetPriceFactor.
        /// </summary>
        private float priceFactor = 1f;

        public ProductInGameBoost(string sku, string payGemType, int payCount, float priceIncrementFactor)
        {
            this.sku = sku;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.priceIncrementFactor = priceIncrementFactor;
        }

        public override string ToString()
        {
            return "[ ProductInGameBoost sku = " + sku + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        #region IRemoteConfigReceiver implementation

        /// <summary>
        /// Applies the one remote key at path[idx] and returns false for keys this product does not
        /// handle. The unboxing casts need the value boxed as exactly string, long or double; any
        /// other boxed type throws InvalidCastException.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "pay_gem_type":
                    payGemType = (string)value;
                    break;
                case "pay_count":
                    payCount = (int)(long)value;
                    break;
                case "sale_price":
                    // The sale price is truncated to int here, and only the first sale takes
                    // effect (see SetOnSale).
                    SetOnSale((int)(long)value);
                    break;
                case "price_increment_factor":
                    priceIncrementFactor = (float)(double)value;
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
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Runs on every activation whatever active says. With payCount 10 and a step of 0.25,
            // the second activation leaves the factor at 1.5 and the next price at 15.
            priceFactor += priceIncrementFactor;
        }

        public string GetProductType()
        {
            return "boost";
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
            // Charges the current scaled price, not the raw payCount.
            store.ConsumeGemsToActivateProduct(payGemType, CalcPayCount(), this);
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

            // originalPrice keeps the pre-sale base price. Because onSale never returns to false,
            // later calls, including later remote sale_price values, are ignored.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            var listing = new ProductListing();

            listing.sku = sku;
            listing.price = CalcPayCount();
            listing.displayPrice = listing.price.ToString();
            listing.currency = payGemType;
            listing.onSale = onSale;
            listing.originalPrice = originalPrice;

            return listing;
        }

        public void ResetPriceFactor(float factor = 1f)
        {
            priceFactor = factor;
        }

        public float GetPriceFactor()
        {
            return priceFactor;
        }

        #endregion

        #region some internal utility

        private int CalcPayCount()
        {
            // Rounds up, so payCount 7 with factor 1.1 (about 7.7) costs 8.
            return UnityEngine.Mathf.CeilToInt((payCount * priceFactor));
        }

		#endregion
	}
}
