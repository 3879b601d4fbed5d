/*
 * Sells an immediate reset of a named game timer, priced in gems by a formula that reads state
 * kept on the timer itself. Register prepares the timer and currency and caches the timer. Each
 * Activate resets the timer and adds priceIncrementFactor to the timer's own priceFactor, so
 * repeated resets cost more and the count lives with the timer. CalcPayCount, used by
 * purchaseIntent and GetListing, maps that factor through the curve named by priceFactorFnc. When
 * decrementPrice is set, it also scales the base price by how much time remains. Pricing calls
 * read the cached timer, so Register must run before them.
 */
namespace TaldeDex.Internal
{
    internal class ProductInGameTimerReset : IProduct, IRemoteConfigReceiver
    {
        public string sku;
        public string timer;
        public string payGemType;
        public int payCount;
        public bool onSale;
        public double originalPrice;

        // own params:
        public bool decrementPrice;
        /// <summary>
        /// Added to the timer's priceFactor on each reset.
        /// </summary>
        public float priceIncrementFactor;
        public string priceFactorFnc;
        /// <summary>
        /// Share of payCount still charged when no time remains; used only when decrementPrice is
        /// set.
        /// </summary>
        public float baseFactor;

        // local reference to timer
        private GameTimer timerRef;

        public ProductInGameTimerReset(string sku, string timer, string payGemType, int payCount, 
			bool decrementPrice, float priceIncrementFactor, string priceFactorFnc, float baseFactor)
        {
            this.sku = sku;
            this.timer = timer;
            this.payGemType = payGemType;
            this.payCount = payCount;
            this.decrementPrice = decrementPrice;
            this.priceIncrementFactor = priceIncrementFactor;
            this.priceFactorFnc = priceFactorFnc;
            this.baseFactor = baseFactor;
        }

        public override string ToString()
        {
            return "[ ProductInGameTimerReset sku = " + sku + ", timer = " + timer + ", payGemType = " + payGemType + ", payCount = " + payCount +
                   ", decrementPrice = " + decrementPrice + ", baseFactor = " + baseFactor + " ]";
        }

        #region IRemoteConfigReceiver implementation

        /// <summary>
        /// Handles one remote key and returns false for unknown ones. Bools, longs and doubles must
        /// be boxed as exactly those types, or the cast throws.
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
                case "decrement_price":
                    decrementPrice = (bool)value;
                    break;
                case "price_increment_factor":
                    priceIncrementFactor = (float)(double)value;
                    break;
                case "base_factor":
                    baseFactor = (float)(double)value;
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
            memento.CheckTimerInit(timer);
            memento.CheckGemInit(payGemType);
            // Cached reference; Activate looks the timer up again by its current name.
            timerRef = memento.timers[timer];
        }

        public bool CanPurchase(Store.Memento memento)
        {
            return true;
        }

        public void Activate(Store.Memento memento, bool active, Analytics analytics)
        {
            // Looked up again so that a timer renamed by remote config is the one that gets reset
            // and then priced.
            timerRef = memento.timers[timer];
            timerRef.Reset();
            // Stored on the timer object from the memento rather than on this product, so the
            // raised factor persists with the timer.
            timerRef.priceFactor += priceIncrementFactor;
        }

        public string GetProductType()
        {
            return "timer_reset";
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
            // Charges the price computed at this moment, including any time-remaining reduction.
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

            // First sale only; originalPrice is the unscaled base price.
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

		/// <summary>
		/// For a positive index, returns 2 to the power index minus 1, so 1 gives 1, 2 gives 2 and
		/// 3 gives 4. An index of zero or below is used unshifted.
		/// </summary>
		private float PowScore(float index) {
			if(index > 0f)
				--index;
			return UnityEngine.Mathf.Pow(2, index);
		}

        private float PriceFactor() {
			switch (priceFactorFnc) {
				case "plain":
					return timerRef.priceFactor;
				case "pow":
					return PowScore(timerRef.priceFactor);
				case "half_pow":
					return PowScore(timerRef.priceFactor) * 0.5f;
				case "quarter_pow":
					return PowScore(timerRef.priceFactor) * 0.25f;
				default:
					// An unknown curve name falls back to the linear factor after logging.
					Log.w("Price factor function '{0}' unknown, using 'plain'.", priceFactorFnc);
					return timerRef.priceFactor;
			}
		}

        private int CalcPayCount()
        {
            if (decrementPrice)
            {
                // Interpolates from the full price down to baseFactor of it. With a remaining
                // value of 0.5, baseFactor 0.5 and payCount 100, it gives (0.5 × 0.5 + 0.5) × 100
                // = 75.
                var reducedPayCount = ((timerRef.RemainingTimePercent() * (1 - baseFactor) + baseFactor) * payCount);

                // With factor 1 the 75 above stays 75; under "pow" with a timer factor of 3 it
                // becomes 300.
                return UnityEngine.Mathf.CeilToInt(reducedPayCount * PriceFactor());
            }
            else
            {
                return UnityEngine.Mathf.CeilToInt(payCount * PriceFactor());
            }
        }

        public void ResetPriceFactor(float factor = 1f)
        {
            // Writes straight to the cached timer's factor, the same value that Activate raises.
            timerRef.priceFactor = factor;
        }

        public float GetPriceFactor()
        {
            return timerRef.priceFactor;
        }

		#endregion
	}
}
