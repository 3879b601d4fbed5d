/*
 * Sells a rental of a named game timer for a fixed gem price. Register prepares the timer and the
 * pay currency in the memento. purchaseIntent asks the store to take payCount gems and activate
 * this product, and Activate calls Rent on the timer. The price never scales: the factor is fixed
 * at 1 and resets are ignored. Remote config can swap the timer name, currency or price, or apply
 * one sale.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameTimerRent : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string timer;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        public ProductInGameTimerRent(string sku, string timer, string payGemType, int payCount)
        {
            this.sku = sku;
            this.timer = timer;
            this.payGemType = payGemType;
            this.payCount = payCount;
        }

        public override string ToString()
        {
            return "[ ProductInGameTimerRent sku = " + sku + ", timer = " + timer + ", payGemType = " + payGemType + ", payCount = " + payCount + " ]";
        }

        #region IRemoteConfigReceiver implementation

        /// <summary>
        /// Unknown keys return false. Numbers must be boxed as long and names as string, or the
        /// cast throws. Changing timer here does not rerun Register, so this method does not
        /// prepare the new name in the memento.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "timer":
                    timer = (string)value;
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
            // Prepares the timer entry that Activate later indexes by name.
            memento.CheckTimerInit(timer);
            memento.CheckGemInit(payGemType);
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Rent is called on every activation whatever active says, and the timer is looked up
            // by its current name each time.
            memento.timers[timer].Rent();
        }

        public string GetProductType()
        {
            return "timer_rent";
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
            // Charges the raw payCount and reports the intent as accepted.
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

            // Only the first sale applies; originalPrice holds the price it replaced.
            originalPrice = payCount;
            payCount = (int)salePrice;
            onSale = true;
        }

        public ProductListing GetListing()
        {
            // The listed price equals payCount.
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

        public void ResetPriceFactor(float factor = 1f)
        { }

        public float GetPriceFactor()
        {
            return 1f;
        }

        #endregion
    }
}
