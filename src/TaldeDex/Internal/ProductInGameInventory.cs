/*
 * Sells packs of an inventory item keyed by sku, priced in a gem currency, with a price that rises
 * with how many units the player already holds. Register reads the held amount from the memento.
 * Each Activate adds packs × count units and stores the new amount. After either of these, and
 * after every handled remote update, UpdatePriceFactor turns the amount into a multiplier using
 * the curve named by priceFactorFnc. CalcPayCount scales payCount by that multiplier, rounds up
 * and applies an optional cap, and both purchaseIntent and GetListing use it.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameInventory : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public int packs;
        public int count;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        public float priceIncrementFactor;
        /// <summary>
        /// Selects the curve in UpdatePriceFactor: "plain", "pow", "half_pow" or "quarter_pow". Any
        /// other value leaves the multiplier where it was.
        /// </summary>
        public string priceFactorFnc;
        /// <summary>
        /// Upper limit on the scaled price; a value of zero or less means no cap.
        /// </summary>
        public int priceCap;

        /// <summary>
        /// Units of this sku held, as last read from or returned by the memento.
        /// </summary>
        private int inventoryAmount;
        private float priceFactor = 1f;

        public ProductInGameInventory(string sku, int packs, int count, string payGemType, int payCount, 
            float priceIncrementFactor, string priceFactorFnc, int priceCap)
        {
            this.sku = sku;
            this.packs = packs;
            this.count = count;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.priceIncrementFactor = priceIncrementFactor;
            this.priceFactorFnc = priceFactorFnc;
            this.priceCap = priceCap;
        }

        public override string ToString()
        {
            return "[ ProductInGameInventory sku = " + sku + ", packs = " + packs + ", count = " + count +
                ", payGemType = " + payGemType + ", payCount = " + payCount + ", priceIncrementFactor = " + priceIncrementFactor +
                ", priceFactorFunction = " + priceFactorFnc + ", priceCap = " + priceCap + " ]";
        }

        #region IRemoteConfigReceiver implementation

        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "packs":
                    packs = (int)(long)value;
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
                case "price_increment_factor":
                    priceIncrementFactor = (float)(double)value;
                    break;
                case "price_factor_fnc":
                    priceFactorFnc = (string)value;
                    break;
                case "price_cap":
                    priceCap = (int)(long)value;
                    break;
                default:
                    return false;
            }

            // Recomputed after any handled key, so a changed curve or step shows up in the next
            // price. inventoryAmount itself is not reread here.
            UpdatePriceFactor();

            return true;
        }

        #endregion

        #region IProduct implementation

        public void Register(IStoreImpl storeDelegate, Store.Memento memento)
        {
            memento.CheckGemInit(payGemType);
            // Seeds the held amount so that the first listing already reflects stock held before
            // registration.
            inventoryAmount = memento.CountInventory(sku);
            UpdatePriceFactor();
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        protected void UpdatePriceFactor()
        {
            switch (priceFactorFnc)
            {
                case "plain":
                    // Linear curve: a step of 0.25 with 2 units held gives 1.5.
                    priceFactor = 1 + (priceIncrementFactor * inventoryAmount);
                    break;
                case "pow":
                    // Exponential curve: a step of 1.5 with 2 held gives 2.25. With nothing held
                    // it gives 1, so the base price applies.
                    priceFactor = UnityEngine.Mathf.Pow(priceIncrementFactor, inventoryAmount);
                    break;
                case "half_pow":
                    // The same curve halved: a step of 2 with 3 held gives 8 × 0.5 = 4. With
                    // nothing held, the price is half of payCount.
                    priceFactor = UnityEngine.Mathf.Pow(priceIncrementFactor, inventoryAmount) * 0.5f;
                    break;
                case "quarter_pow":
                    priceFactor = UnityEngine.Mathf.Pow(priceIncrementFactor, inventoryAmount) * 0.25f;
                    break;
            }
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // A pack size of zero or less adds nothing and leaves the multiplier unchanged.
            if (packs * count > 0)
            {
                // The memento's return value becomes the held amount that drives pricing.
                inventoryAmount = memento.AddInventory(sku, packs * count);
                UpdatePriceFactor();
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

        public void SetReferencePrice(double price) { }

        public void SetReferenceCategory(string category) { }

        public double GetReferencePrice()
        {
            return 0;
        }

        public bool purchaseIntent(Store store, IStoreImpl storeDelegate)
        {
            // Charges the scaled and capped price.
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

            // First sale only. originalPrice keeps the unscaled pre-sale payCount, even though the
            // listed price is scaled.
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
            listing.inventoryPacks = packs;
            listing.inventoryCount = count;
            listing.onSale = onSale;
            listing.originalPrice = originalPrice;

            return listing;
        }

        public void ResetPriceFactor(float factor = 1f)
        {
            // The multiplier follows held inventory, so a reset request is only logged and
            // refused.
            Log.w("PriceFactor cannot be reset in ProductInGameInventory, ignoring request");
        }

        public float GetPriceFactor()
        {
            return priceFactor;
        }

        #endregion

        #region some internal utility

        private int CalcPayCount()
        {
            // payCount 10 with factor 1.5 gives 15; with priceCap 12 the result becomes 12.
            var amt = UnityEngine.Mathf.CeilToInt((payCount * priceFactor));
            if (priceCap > 0)
            {
                // Clamp also raises a negative amount to 0.
                return UnityEngine.Mathf.Clamp(amt, 0, priceCap);
            }

            return amt;
        }

        #endregion
    }
}
