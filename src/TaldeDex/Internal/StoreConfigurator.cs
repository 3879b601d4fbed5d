/*
 * Turns a parsed settings dictionary into registrations on a Store. Setup first applies the
 * required min_spent_no_ads value. It then checks for each known section key in a fixed order and
 * hands that section to a matching Add method. Each Add method reads an entry's fields, fills in
 * defaults for optional ones and registers a product, timer, feature, daily, unlock entry or batch
 * parameters on the store given to the constructor. Absent sections are skipped and unknown keys
 * are ignored. Apart from that store reference, the class keeps no state of its own.
 */
using System.Collections.Generic;

namespace TaldeDex.Internal
{
    internal class StoreConfigurator
    {

        /// <summary>
        /// Every registration goes to this store. The constructor sets it once and nothing replaces
        /// it.
        /// </summary>
        private Store store;

        public StoreConfigurator(Store store)
        {
            this.store = store;
        }

        /// <summary>
        /// Sections are visited in this fixed order, whatever order the dictionary holds them in.
        /// Each section is cast with as, so a section present with another type becomes null and
        /// the foreach in its Add method throws NullReferenceException. Only an absent key is
        /// skipped quietly.
        /// </summary>
        public void Setup(Dictionary<string, object> settings)
        {
            // Runs first and unconditionally: settings must contain min_spent_no_ads, or the
            // indexer throws KeyNotFoundException before any section is read.
            GeneralSetup(settings);

            if (settings.ContainsKey("game_timers"))
            {
                AddGameTimers(settings["game_timers"] as List<object>);
            }

            if (settings.ContainsKey("game_features"))
            {
                AddGameFeatures(settings["game_features"] as List<object>);
            }
            
            if (settings.ContainsKey("game_daily"))
            {
                AddGameDaily(settings["game_daily"] as List<object>);
            }

            if (settings.ContainsKey("inapp_features"))
            {
                AddInAppFeatures(settings["inapp_features"] as List<object>);
            }

            if (settings.ContainsKey("inapp_consumables"))
            {
                AddInAppConsumables(settings["inapp_consumables"] as List<object>);
            }

            if (settings.ContainsKey("inapp_inventory"))
            {
                AddInAppInventory(settings["inapp_inventory"] as List<object>);
            }

            if (settings.ContainsKey("ingame_features"))
            {
                AddInGameFeatures(settings["ingame_features"] as List<object>);
            }

            if (settings.ContainsKey("ingame_consumables"))
            {
                AddInGameConsumables(settings["ingame_consumables"] as List<object>);
            }

            if (settings.ContainsKey("ingame_boosts"))
            {
                AddInGameBoosts(settings["ingame_boosts"] as List<object>);
            }
            
            if (settings.ContainsKey("ingame_timers_reset"))
            {
                AddInGameTimersReset(settings["ingame_timers_reset"] as List<object>);
            }
            
            if (settings.ContainsKey("ingame_timers_rent"))
            {
                AddInGameTimersRent(settings["ingame_timers_rent"] as List<object>);
            }
            
            if (settings.ContainsKey("ingame_inventory"))
            {
                AddInGameInventory(settings["ingame_inventory"] as List<object>);
            }
            
            if (settings.ContainsKey("unlock_timers"))
            {
                // The unlock_timers key feeds the store's unlock order through AddUnlockOrder, not
                // AddGameTimers.
                AddUnlockOrder(settings["unlock_timers"] as List<object>);
            }

            if (settings.ContainsKey("batch"))
            {
                // Unlike the other sections, batch is a dictionary keyed by batch type rather than
                // a list.
                SetupBatchParams(settings["batch"] as Dictionary<string, object>);    
            }
        }

        private void GeneralSetup(Dictionary<string, object> settings)
        {
            // The value must be boxed as double. Unboxing it straight to float would throw
            // InvalidCastException, so it is unboxed as double and then narrowed, e.g. 4.99
            // becomes 4.99f.
            store.SetMinSpentNoAds((float) (double) settings["min_spent_no_ads"]);
        }

        /// <summary>
        /// Each entry needs sku, feature and price, while category is optional and falls back to
        /// "default". The product, its reference price and its category are all recorded under the
        /// same sku.
        /// </summary>
        private void AddInAppFeatures(List<object> features)
        {
            // The typed foreach casts every element, so a list item that is not a
            // Dictionary<string, object> throws InvalidCastException.
            foreach (Dictionary<string, object> feature in features)
            {
                var sku = (string) feature["sku"];
                var feat = (string) feature["feature"];
                var referencePrice = (double) feature["price"];
                object category;
                string cat = string.Empty;

                // Only a missing key selects "default"; a key present with a null value yields a
                // null category.
                if (!feature.TryGetValue("category", out category))
                {
                    cat = "default";
                }
                else
                {
                    cat = (string) category;
                }
                
                this.store.RegisterProduct(new ProductInAppFeature(sku, feat));
                this.store.AddReferencePrice(sku, referencePrice);
                this.store.AddReferenceCategory(sku, cat);
            }
        }

        private void AddInAppConsumables(List<object> consumables)
        {
            foreach (Dictionary<string, object> consumable in consumables)
            {
                var sku = (string) consumable["sku"];
                var gem = (string) consumable["gem"];
                // Integers must arrive boxed as long. They are unboxed as long and then narrowed
                // to int, e.g. a count of 500 arrives as 500L and becomes 500. Values outside the
                // int range do not survive the narrowing intact.
                var count = (int) (long) consumable["count"];
                var referencePrice = (double) consumable["price"];
                object category;
                string cat = string.Empty;

                if (!consumable.TryGetValue("category", out category))
                {
                    cat = "default";
                }
                else
                {
                    cat = (string) category;
                }

                this.store.RegisterProduct(new ProductInAppGemPack(sku, gem, count));
                this.store.AddReferencePrice(sku, referencePrice);
                this.store.AddReferenceCategory(sku, cat);
            }
        }

        private void AddInAppInventory(List<object> inventories)
        {
            foreach (Dictionary<string, object> inventory in inventories)
            {
                var sku = (string) inventory["sku"];
                // Both packs and count are required and are passed to ProductInAppInventory in
                // that order after the sku.
                var packs = (int) (long) inventory["packs"];
                var count = (int) (long) inventory["count"];
                var referencePrice = (double) inventory["price"];
                object category;
                string cat = string.Empty;

                if (!inventory.TryGetValue("category", out category))
                {
                    cat = "default";
                }
                else
                {
                    cat = (string) category;
                }

                this.store.RegisterProduct(new ProductInAppInventory(sku, packs, count));
                this.store.AddReferencePrice(sku, referencePrice);
                this.store.AddReferenceCategory(sku, cat);
            }
        }

        /// <summary>
        /// In-game products get no reference price or category. Their cost is given by the pay_gem
        /// id and the pay_count amount.
        /// </summary>
        private void AddInGameFeatures(List<object> features)
        {
            foreach (Dictionary<string, object> feature in features)
            {
                var sku = (string) feature["sku"];
                var feat = (string) feature["feature"];
                var gem = (string) feature["pay_gem"];
                var count = (int) (long) feature["pay_count"];

                this.store.RegisterProduct(new ProductInGameFeature(sku, feat, gem, count));
            }
        }

        /// <summary>
        /// Reads a get pair and a pay pair of gem id and count. All five values go to
        /// ProductInGameGemPack in the order sku, get_gem, get_count, pay_gem, pay_count.
        /// </summary>
        private void AddInGameConsumables(List<object> consumables)
        {
            foreach (Dictionary<string, object> consumable in consumables)
            {
                var sku = (string) consumable["sku"];
                var getGem = (string) consumable["get_gem"];
                var getCount = (int) (long) consumable["get_count"];
                var payGem = (string) consumable["pay_gem"];
                var payCount = (int) (long) consumable["pay_count"];

                this.store.RegisterProduct(new ProductInGameGemPack(sku, getGem, getCount, payGem, payCount));
            }
        }
        
        private void AddInGameBoosts(List<object> boosts)
        {
            foreach (Dictionary<string, object> boost in boosts)
            {
                var sku = (string) boost["sku"];
                var payGem = (string) boost["pay_gem"];
                var payCount = (int) (long) boost["pay_count"];
                // Stays 0 when price_increment_factor is absent. When present, the value must be
                // boxed as double, so an integer-typed value throws InvalidCastException.
                var priceIncrementFactor = 0f;
                
                if (boost.ContainsKey("price_increment_factor"))
                {
                    priceIncrementFactor = (float) (double) boost["price_increment_factor"];
                }

                this.store.RegisterProduct(new ProductInGameBoost(sku, payGem, payCount, priceIncrementFactor));
            }
        }
        
        /// <summary>
        /// Only sku, timer, pay_gem and pay_count are required. The other four keys default to
        /// false, 0, "plain" and 0, so an entry with just the required keys gets decrementPrice
        /// false and the plain price function.
        /// </summary>
        private void AddInGameTimersReset(List<object> timers)
        {
            foreach (Dictionary<string, object> timer in timers)
            {
                var sku = (string) timer["sku"];
                var timerId = (string) timer["timer"];
                var payGem = (string) timer["pay_gem"];
                var payCount = (int) (long) timer["pay_count"];
                var decrementPrice = false;
                var priceIncrementFactor = 0f;
                var priceFactorFnc = "plain";
                var baseFactor = 0f;
                
                if (timer.ContainsKey("decrement_price"))
                {
                    // The decrement_price value must be a boxed bool; a string such as "true"
                    // throws InvalidCastException.
                    decrementPrice = (bool) timer["decrement_price"];
                }
                
                if (timer.ContainsKey("price_increment_factor"))
                {
                    priceIncrementFactor = (float) (double) timer["price_increment_factor"];
                }
                
                if (timer.ContainsKey("price_factor_fnc"))
                {
                    priceFactorFnc = (string) timer["price_factor_fnc"];
                }
                
                if (timer.ContainsKey("base_factor"))
                {
                    baseFactor = (float) (double) timer["base_factor"];
                }
                
                // The eight values are positional. Swapping priceIncrementFactor and baseFactor
                // would still compile, because both are float.
                this.store.RegisterProduct(new ProductInGameTimerReset(sku, timerId, payGem, payCount, decrementPrice, priceIncrementFactor, priceFactorFnc, baseFactor));
            }
        }

        /// <summary>
        /// Needs the same four keys as a timer reset but reads no optional pricing keys.
        /// </summary>
        private void AddInGameTimersRent(List<object> timers)
        {
            foreach (Dictionary<string, object> timer in timers)
            {
                var sku = (string) timer["sku"];
                var timerId = (string) timer["timer"];
                var payGem = (string) timer["pay_gem"];
                var payCount = (int) (long) timer["pay_count"];

                this.store.RegisterProduct(new ProductInGameTimerRent(sku, timerId, payGem, payCount));
            }
        }

        /// <summary>
        /// Only timer and cooldown are required. Missing keys default to rounds 1, rentTime and
        /// unlockInRentOffset 0, and every string to string.Empty. The timer goes through
        /// RegisterGameTimer rather than RegisterProduct.
        /// </summary>
        private void AddGameTimers(List<object> timers)
        {
            foreach (Dictionary<string, object> timer in timers)
            {
                var timerId = (string) timer["timer"];
                var cd = (int) (long) timer["cooldown"];
                var rounds = 1;
                var unlockSku = string.Empty;
                var unlockFeature = string.Empty;
                var rentSku = string.Empty;
                var rentTime = 0;
                var unlockInRentSku = string.Empty;
                var unlockInRentOffset = 0;
                var inventoryRoundsSku = string.Empty;

                // The rounds value defaults to 1 rather than 0, so an entry without it is
                // registered with a single round.
                if (timer.ContainsKey("rounds"))
                {
                    rounds = (int) (long) timer["rounds"];
                }

                if (timer.ContainsKey("unlock_sku"))
                {
                    unlockSku = (string) timer["unlock_sku"];
                }
                
                if (timer.ContainsKey("feature"))
                {
                    unlockFeature = (string) timer["feature"];
                }
                
                if (timer.ContainsKey("rent_sku"))
                {
                    rentSku = (string) timer["rent_sku"];
                }
                
                if (timer.ContainsKey("rent_time"))
                {
                    rentTime = (int) (long) timer["rent_time"];
                }
                
                if (timer.ContainsKey("unlock_in_rent_sku"))
                {
                    unlockInRentSku = (string) timer["unlock_in_rent_sku"];
                }
                
                // The key read here is unlock_in_rent_off. A config that uses
                // unlock_in_rent_offset is not matched, and the offset stays 0.
                if (timer.ContainsKey("unlock_in_rent_off"))
                {
                    unlockInRentOffset = (int) (long) timer["unlock_in_rent_off"];
                }
                
                if (timer.ContainsKey("inventory_rounds_sku"))
                {
                    inventoryRoundsSku = (string) timer["inventory_rounds_sku"];
                }

                // The ten arguments are positional, and several neighbouring ones share a type, so
                // reordering them would compile without error.
                this.store.RegisterGameTimer(timerId, cd, rounds, unlockSku, 
                    unlockFeature, rentSku, rentTime, unlockInRentSku, 
                    unlockInRentOffset, inventoryRoundsSku);
            }
        }

        /// <summary>
        /// Each key of the batch section names a batch type and is passed on unchanged. Its value
        /// must be a dictionary holding all three integer keys, e.g. gems with 5, 60 and 50 yields
        /// ConfigureBatchParams("gems", 5, 60, 50).
        /// </summary>
        private void SetupBatchParams(Dictionary<string, object> batches)
        {
            foreach (var batchInfo in batches)
            {
                // This is a direct cast rather than as, so a value that is not a dictionary throws
                // InvalidCastException here.
                var dict = (Dictionary<string, object>) batchInfo.Value;
                var lowLevel = (int) (long) dict["low_batch_level"];
                var minsToFill = (int) (long) dict["minutes_to_fill"];
                var fillCount = (int) (long) dict["batch_fill_count"];

                this.store.ConfigureBatchParams(batchInfo.Key, lowLevel, minsToFill, fillCount);
            }
        }

        /// <summary>
        /// Registers each feature id with an initial active flag, which is false when the key is
        /// absent.
        /// </summary>
        private void AddGameFeatures(List<object> features)
        {
            foreach (Dictionary<string, object> feature in features)
            {
                var feat = (string) feature["feature"];
                var active = false;

                if (feature.ContainsKey("active"))
                {
                    active = (bool) feature["active"];
                }

                this.store.RegisterFeature(feat, active);
            }
        }

        /// <summary>
        /// Like in-app inventory, this needs packs and count. It is paid in pay_gem and reads three
        /// optional pricing keys, which default to 0, "plain" and a price_cap of 0.
        /// </summary>
        private void AddInGameInventory(List<object> inventories)
        {
            foreach (Dictionary<string, object> inventory in inventories)
            {
                var sku = (string) inventory["sku"];
                var packs = (int) (long) inventory["packs"];
                var count = (int) (long) inventory["count"];
                var payGem = (string) inventory["pay_gem"];
                var payCount = (int) (long) inventory["pay_count"];
                var priceIncrementFactor = 0f;
                var priceFactorFnc = "plain";
                var priceCap = 0;

                if (inventory.ContainsKey("price_increment_factor"))
                {
                    priceIncrementFactor = (float) (double) inventory["price_increment_factor"];
                }
                
                if (inventory.ContainsKey("price_factor_fnc"))
                {
                    priceFactorFnc = (string) inventory["price_factor_fnc"];
                }
                
                if (inventory.ContainsKey("price_cap"))
                {
                    priceCap = (int) (long) inventory["price_cap"];
                }
                
                this.store.RegisterProduct(new ProductInGameInventory(sku, packs, count, payGem, payCount, priceIncrementFactor, priceFactorFnc, priceCap));
            }
        }
        
        /// <summary>
        /// For each entry, this registers the daily by id, applies the config for that id and adds
        /// every reward in list order. It then calls CheckAfterUpdate once, after all rewards are
        /// in. The rewards key is required: if it is missing the indexer throws, and if it is not a
        /// list the as cast gives null and the foreach throws.
        /// </summary>
        private void AddGameDaily(List<object> daily)
        {
            foreach (Dictionary<string, object> info in daily)
            {
                var id = (string) info["daily"];
                var gameDaily = this.store.RegisterGameDaily(id);
                gameDaily.UpdateConfig(id);

                foreach (var reward in info["rewards"] as List<object>)
                {
                    // Each reward must be a string, or the explicit cast throws
                    // InvalidCastException.
                    gameDaily.AddReward((string) reward);
                }

                gameDaily.CheckAfterUpdate();
            }
        }
        
        /// <summary>
        /// Passes each id to the store in list order; any entry that is not a string throws
        /// InvalidCastException.
        /// </summary>
        private void AddUnlockOrder(List<object> unlocks)
        {
            foreach (var item in unlocks)
            {
                this.store.AddUnlockOrder((string)item);
            }
        }

    }
}
