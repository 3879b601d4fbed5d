/*
 * Tests of the store: listings of the shipped store.json, in-game purchases paid in gems or coins,
 * and timers with reset and rent. They also cover price-growth functions, sale prices, the gem
 * batch refill, and balances and timers kept across restarts. Most tests build a Store from
 * SETTINGS through Configured, over the storage and analytics that Start brought up, and buy
 * through Buy, which calls StartPurchase once per sku. Restart plays a new launch over the same
 * PlayerPrefs file, and a store Configured again afterwards reads the saved state. SetLastFill
 * moves the batch's last fill back in the saved "_STORE" memento.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// In SETTINGS the t60 timer waits 60 s and rents for 30 s, and "reset" is priced by the time
	/// left. The gems batch fills 50 after 60 minutes; the tests show it refilling from 0 but not
	/// from 50, which is above its low level of 5.
	/// </summary>
	public class StoreTests {
		// Settings of every in-game kind; "gift" is free and funds the player.
		const string SETTINGS = @"{
			""min_spent_no_ads"": 0.0,
			""game_timers"": [ { ""timer"": ""t60"", ""cooldown"": 60, ""rent_time"": 30 } ],
			""ingame_features"": [ { ""sku"": ""feat"", ""feature"": ""wings"", ""pay_gem"": ""gems"", ""pay_count"": 5 } ],
			""ingame_consumables"": [
				{ ""sku"": ""gift"", ""get_gem"": ""gems"", ""get_count"": 100, ""pay_gem"": ""gems"", ""pay_count"": 0 },
				{ ""sku"": ""coins"", ""get_gem"": ""coins"", ""get_count"": 500, ""pay_gem"": ""gems"", ""pay_count"": 10 } ],
			""ingame_boosts"": [ { ""sku"": ""boost"", ""pay_gem"": ""coins"", ""pay_count"": 10, ""price_increment_factor"": 0.5 } ],
			""ingame_inventory"": [
				{ ""sku"": ""inv"", ""packs"": 1, ""count"": 2, ""pay_gem"": ""coins"", ""pay_count"": 10, ""price_increment_factor"": 1.0 },
				{ ""sku"": ""pow"", ""packs"": 1, ""count"": 2, ""pay_gem"": ""coins"", ""pay_count"": 100, ""price_increment_factor"": 1.5, ""price_factor_fnc"": ""pow"" },
				{ ""sku"": ""half"", ""packs"": 1, ""count"": 2, ""pay_gem"": ""coins"", ""pay_count"": 100, ""price_increment_factor"": 1.5, ""price_factor_fnc"": ""half_pow"" },
				{ ""sku"": ""quarter"", ""packs"": 1, ""count"": 2, ""pay_gem"": ""coins"", ""pay_count"": 100, ""price_increment_factor"": 1.5, ""price_factor_fnc"": ""quarter_pow"" },
				{ ""sku"": ""capped"", ""packs"": 1, ""count"": 2, ""pay_gem"": ""coins"", ""pay_count"": 100, ""price_increment_factor"": 1.5, ""price_cap"": 150 } ],
			""ingame_timers_reset"": [
				{ ""sku"": ""reset"", ""timer"": ""t60"", ""pay_gem"": ""gems"", ""pay_count"": 20, ""decrement_price"": true },
				{ ""sku"": ""reset_pow"", ""timer"": ""t60"", ""pay_gem"": ""gems"", ""pay_count"": 20, ""price_increment_factor"": 1.0, ""price_factor_fnc"": ""pow"" } ],
			""ingame_timers_rent"": [ { ""sku"": ""rent"", ""timer"": ""t60"", ""pay_gem"": ""gems"", ""pay_count"": 5 } ],
			""batch"": { ""gems"": { ""low_batch_level"": 5, ""minutes_to_fill"": 60, ""batch_fill_count"": 50 } }
		}";

		// The scene's PlatformServices, then the services over it, as the game starts.
		static IStore Start() {
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			// PlatformServices has to be in the scene before Services.GetInstance builds the store
			// over it.
			return Services.GetInstance().GetStore();
		}

		// The game starts again over the same PlayerPrefs file, in a new scene.
		static IStore Restart(string prefs) {
			Assert.Empty(EngineHost.Errors);
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			return Start();
		}

		// A store set up from the given settings over the services' storage and analytics, as Services.Init does.
		static Store Configured(string settings = SETTINGS) {
			var services = Services.GetInstance();
			// StoreDummy stands in for billing; storage and analytics are the services' own, so
			// purchases reach metrics and the state survives restarts.
			var store = new Store(new StoreDummy(), services.GetPersistentStorage(), services.GetAnalytics());
			// MiniJSON gives a Dictionary<string, object>; the as-cast yields null if the settings
			// text is not a JSON object.
			new StoreConfigurator(store).Setup(MiniJSON.Json.Deserialize(settings) as Dictionary<string, object>);
			return store;
		}

		static double Price(IStore store, string sku) { return store.GetProductListing(sku).price; }

		static void Buy(IStore store, params string[] skus) {
			foreach (var sku in skus) store.StartPurchase(sku);
		}

		// Puts the gem batch's last fill back by the given minutes in the saved store.
		static void SetLastFill(int minutesAgo) {
			var storage = Services.GetInstance().GetPersistentStorage();
			// The loaded memento is the object the storage saves, so editing lastFill and calling
			// SaveAll makes the next launch see a fill that many minutes old; 61 is one past
			// minutes_to_fill.
			storage.Load<Store.Memento>("_STORE").batches["gems"].lastFill = DateTime.Now.AddMinutes(-minutesAgo);
			storage.SaveAll();
		}

		[Fact]
		public void EveryShippedProductHasAListingWithItsPriceAndCurrency() {
			World.Fresh();
			var store = Start();
			var file = MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "store.json"))) as Dictionary<string, object>;
			// Every sku found in any list of the shipped file, in-app and in-game alike.
			var skus = file.Values.OfType<List<object>>().SelectMany(list => list.Cast<Dictionary<string, object>>()).Where(p => p.ContainsKey("sku")).Select(p => (string)p["sku"]).ToList();
			// The billing lists the in-app products, as the native store does.
			foreach (var pack in ((List<object>)file["inapp_consumables"]).Cast<Dictionary<string, object>>()) {
				// Sends each in-app consumable's listing with the file's price and USD as
				// currency; without it the in-app packs would have no price.
				UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendProductListing", MiniJSON.Json.Serialize(new Dictionary<string, object> {
					{ "sku", pack["sku"] }, { "price", pack["price"] }, { "displayPrice", "$" + pack["price"] }, { "currency", "USD" } }));
			}

			Assert.Contains(StoreParams.GetSKU("gemsPack5"), skus);
			Assert.Contains("ingame.coins1", skus);
			Assert.Contains("boost.fusion_legendary", skus);
			Assert.Contains("reward.jar3", skus);
			// A reward jar is priced while its timer waits, as after it is opened.
			for (int level = 0; level < 4; level++) {
				Assert.False(store.GetTimer("reward" + level).IsWaitting());
				// A reward jar is free while its timer is not waiting; starting the timer gives it
				// the price the loop below requires to be above 0.
				Assert.Equal(0.0, Price(store, "reward.jar" + level));
				store.GetTimer("reward" + level).Start();
			}
			foreach (var sku in skus) {
				var listing = store.GetProductListing(sku);
				Assert.True(listing.price > 0, sku);
				Assert.False(string.IsNullOrEmpty(listing.currency), sku);
			}
			// ingame.coins1 is paid in gems, so its listing's currency is "gems" at 10.
			Assert.Equal(("gems", 10.0), (store.GetProductListing("ingame.coins1").currency, Price(store, "ingame.coins1")));
			string gemsPack1 = StoreParams.GetSKU("gemsPack1");
			// The listing sent above sets the gem pack's currency and price; the 100 gems it gives
			// come from the store.
			Assert.Equal(("USD", 0.99, 100), (store.GetProductListing(gemsPack1).currency, Price(store, gemsPack1), store.GetProductListing(gemsPack1).gainCount));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void InGameGemPackBoostInventoryAndFeature() {
			World.Fresh();
			Start();
			var store = Configured();
			var changes = new List<(string, int)>();
			var done = new List<string>();
			store.OnBalanceChanged += (gem, balance) => changes.Add((gem, balance));
			store.OnPurchaseCompleted += done.Add;

			Buy(store, "gift", "coins");
			// The gift gives 100 gems at no cost; coins costs 10 gems and gives 500, so 100 - 10 =
			// 90 gems.
			Assert.Equal((90, 500), (store.GetVCCount("gems"), store.GetVCCount("coins")));
			// The payment is reported before the gain, so the events go gems 100, gems 90, coins
			// 500.
			Assert.Equal(new[] { ("gems", 100), ("gems", 90), ("coins", 500) }, changes);
			Assert.Equal(new[] { "gift", "coins" }, done);

			// A boost costs more by its increment on each purchase, until its factor is reset.
			Buy(store, "boost");
			// The first boost costs 10 (500 - 10 = 490); its next price is 10 * (1 + 0.5 * 1) =
			// 15, then 475 coins and 10 * (1 + 0.5 * 2) = 20.
			Assert.Equal((490, 15.0), (store.GetVCCount("coins"), Price(store, "boost")));
			Buy(store, "boost");
			Assert.Equal((475, 20.0), (store.GetVCCount("coins"), Price(store, "boost")));
			store.ResetProductPriceFactor("boost");
			Assert.Equal(10.0, Price(store, "boost"));

			// Inventory: plain price 10 * (1 + 1.0 * held).
			Buy(store, "inv");
			// One pack gives count 2, so 2 are held and the next price is 10 * (1 + 1.0 * 2) = 30;
			// coins go 475 - 10 = 465.
			Assert.Equal((465, 30.0), (store.GetVCCount("coins"), Price(store, "inv")));

			// A feature becomes active and cannot be bought twice; analytics gets the sink.
			var failed = new List<string>();
			store.OnPurchaseFailed += failed.Add;
			Buy(store, "feat");
			Assert.True(store.IsFeatureActive("wings"));
			// The feature costs 5 gems: 90 - 5 = 85.
			Assert.Equal(85, store.GetVCCount("gems"));
			Assert.Equal(1, Services.GetInstance().GetGameMetrics().GetFeaturesUnlocked());
			Buy(store, "feat");
			Assert.Equal(85, store.GetVCCount("gems"));
			// The second purchase of an active feature takes nothing and raises OnPurchaseFailed
			// with its sku.
			Assert.Equal(new[] { "feat" }, failed);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void TimerResetAndRent() {
			World.Fresh();
			Start();
			var store = Configured();
			Buy(store, "gift");
			var timer = (GameTimer)store.GetTimer("t60");

			// Reset, priced by the time left: half of 60 s left costs half of 20.
			timer.Start();
			// Moving the start back 30 s leaves 30 of 60 s, so the reset costs 20 * 30 / 60 = 10;
			// precision 0 compares to whole numbers.
			timer.startTime = timer.startTime.AddSeconds(-30);
			Assert.Equal(10.0, Price(store, "reset"), 0);
			Buy(store, "reset");
			Assert.False(timer.IsWaitting());
			// 100 gems from the gift minus the 10 paid for the reset.
			Assert.Equal(90, store.GetVCCount("gems"));

			// Rent: the timer runs free for its rent time.
			timer.Start();
			Assert.True(timer.IsWaitting());
			Buy(store, "rent");
			Assert.False(timer.IsWaitting());
			// Rent costs 5 gems (90 - 5 = 85) and stops the timer waiting for its 30 s rent time.
			Assert.Equal(85, store.GetVCCount("gems"));
			// Moving the rent end back by the full 30 s ends the rent, so the timer, still in its
			// cooldown, waits again.
			timer.rentEnd = timer.rentEnd.AddSeconds(-30);
			Assert.True(timer.IsWaitting());
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void TooLittleCurrencyChangesNothing() {
			World.Fresh();
			Start();
			var store = Configured();
			var failed = new List<string>();
			var changes = 0;
			store.OnPurchaseFailed += failed.Add;
			store.OnBalanceChanged += (gem, balance) => changes++;
			var timer = (GameTimer)store.GetTimer("t60");
			timer.Start();

			// With both balances at 0, not even the 10-gem coins pack can be bought.
			Assert.False(store.CanPurchase("coins"));
			Buy(store, "coins", "boost", "inv", "feat", "reset", "rent");
			Assert.Equal((0, 0), (store.GetVCCount("gems"), store.GetVCCount("coins")));
			Assert.False(store.IsFeatureActive("wings"));
			Assert.True(timer.IsWaitting());
			// Failed purchases leave the increasing prices at their base of 10.
			Assert.Equal((10.0, 10.0), (Price(store, "boost"), Price(store, "inv")));
			Assert.Equal(new[] { "coins", "boost", "inv", "feat", "reset", "rent" }, failed);
			// No balance event fires for a failed purchase, including the zero-cost-free ones that
			// never started.
			Assert.Equal(0, changes);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void InAppGemPackAnswersUnpaidUnlessTheTestPays() {
			World.Fresh();
			var store = Start();
			var done = new List<string>();
			var failed = new List<string>();
			store.OnPurchaseCompleted += done.Add;
			store.OnPurchaseFailed += failed.Add;
			string sku = StoreParams.GetSKU("gemsPack1");

			store.StartPurchase(sku);
			// The dummy answers an unpaid purchase by failing it: no gems and still a non-spender.
			Assert.Equal(0, store.GetVCCount("gems"));
			Assert.Equal(new[] { sku }, failed);
			Assert.Equal("non_spender", Services.GetInstance().GetGameMetrics().GetSpenderProfile());

			StoreDummy.paid = true;
			try {
				store.StartPurchase(sku);
			} finally {
				StoreDummy.paid = false;
			}
			Assert.Equal(100, store.GetVCCount("gems"));
			Assert.Equal(new[] { sku }, done);
			Assert.Equal("spender", Services.GetInstance().GetGameMetrics().GetSpenderProfile());
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void TimerCountsDownAndTheStoreSurvivesARestart() {
			string prefs = World.Fresh();
			Start();
			var store = Configured();
			var timer = (GameTimer)store.GetTimer("t60");
			timer.Start();
			Assert.True(timer.IsWaitting());
			// Right after Start between 59 and 60 s remain; after 45 s are moved back, 14 to 15 s
			// remain.
			Assert.InRange(timer.RemainingTime().TotalSeconds, 59, 60);
			timer.startTime = timer.startTime.AddSeconds(-45);
			Assert.InRange(timer.RemainingTime().TotalSeconds, 14, 15);
			// 15 of 60 s is 0.25, a little less once some real time has passed.
			Assert.InRange(timer.RemainingTimePercent(), 0.23f, 0.25f);
			timer.startTime = timer.startTime.AddSeconds(-15);
			Assert.False(timer.IsWaitting());
			// Once the full 60 s have passed the remaining time is zero, not negative.
			Assert.Equal(TimeSpan.Zero, timer.RemainingTime());

			// Gift +100 gems, coins -10 gems and +500 coins, feat -5 gems: 85 gems and 500 coins.
			Buy(store, "gift", "coins", "feat");
			timer.Start();
			// The first reset_pow costs 20 * 2^0 = 20 (85 - 20 = 65) and raises the timer's factor
			// to 2, which is saved.
			Buy(store, "reset_pow");
			timer.Start();
			// The timer is started again before inv (10 coins, 500 - 10 = 490), so it is still
			// waiting after the restart.
			Buy(store, "inv");

			Restart(prefs);
			store = Configured();
			Assert.Equal((65, 490), (store.GetVCCount("gems"), store.GetVCCount("coins")));
			Assert.True(store.IsFeatureActive("wings"));
			Assert.True(store.GetTimer("t60").IsWaitting());
			// inv's held count comes back with the store: 10 * (1 + 1.0 * 2) = 30.
			Assert.Equal(30.0, Price(store, "inv"));
			Assert.Equal(2f, ((GameTimer)store.GetTimer("t60")).priceFactor);
			// An unknown currency reads as 0 rather than throwing.
			Assert.Equal(0, store.GetVCCount("unknown"));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void GemBatchRefillsOnceAfterTheInterval() {
			string prefs = World.Fresh();
			Start();
			var store = Configured();
			Assert.Equal(0, store.GetVCCount("gems"));

			// Not before the interval.
			Restart(prefs);
			store = Configured();
			// A restart inside the 60 minutes adds nothing.
			Assert.Equal(0, store.GetVCCount("gems"));

			SetLastFill(61);
			Restart(prefs);
			store = Configured();
			// With the last fill 61 minutes back, the next launch refills the empty batch to 50.
			Assert.Equal(50, store.GetVCCount("gems"));

			// Once: the fill time is now; and above the low level, not even after the interval.
			Restart(prefs);
			store = Configured();
			// The refill set the fill time to now, so an immediate restart adds nothing.
			Assert.Equal(50, store.GetVCCount("gems"));
			SetLastFill(61);
			Restart(prefs);
			store = Configured();
			// Even 61 minutes later, 50 is above the low level of 5, so no refill.
			Assert.Equal(50, store.GetVCCount("gems"));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PriceRules() {
			World.Fresh();
			Start();
			var store = Configured();
			// 100 gems minus three coin packs at 10 gems: 70 gems and 1500 coins.
			Buy(store, "gift", "coins", "coins", "coins");

			// Inventory price functions with an increment of 1.5 and 2 held: pow 2.25, half_pow 1.125,
			// quarter_pow 0.5625 of the price, rounded up; the cap clamps plain's 400.
			Buy(store, "pow", "half", "quarter", "capped");
			// 100 * 2.25 = 225; 100 * 1.125 = 112.5 rounds up to 113; 100 * 0.5625 = 56.25 to 57;
			// capped is 100 * (1 + 1.5 * 2) = 400 clamped to 150.
			Assert.Equal(new[] { 225.0, 113.0, 57.0, 150.0 }, new[] { "pow", "half", "quarter", "capped" }.Select(sku => Price(store, sku)));
			// The first purchases cost the base price times the function's factor with none held:
			// 100, 50 for half_pow, 25 for quarter_pow, and 100 for capped.
			Assert.Equal(1500 - 100 - 50 - 25 - 100, store.GetVCCount("coins"));

			// Timer reset with pow: 2^(factor-1), the factor growing by 1 on each reset; a reset brings it back.
			Assert.Equal(20.0, Price(store, "reset_pow"));
			// 70 - 20 = 50 gems; with the factor at 2 the next price is 20 * 2^1 = 40.
			Buy(store, "reset_pow");
			Assert.Equal(40.0, Price(store, "reset_pow"));
			// 50 - 40 = 10 gems; factor 3 gives 20 * 2^2 = 80.
			Buy(store, "reset_pow");
			Assert.Equal(80.0, Price(store, "reset_pow"));
			store.ResetProductPriceFactor("reset_pow");
			Assert.Equal(20.0, Price(store, "reset_pow"));

			// A sale price replaces the price once; the listing keeps the original.
			var sale = new ProductInGameBoost("sale", "coins", 100, 0f);
			store.RegisterProduct(sale);
			sale.SetOnSale(60);
			sale.SetOnSale(30);
			var listing = store.GetProductListing("sale");
			// After both calls the listing shows 60, so the second SetOnSale left the first sale
			// price in place.
			Assert.Equal((60.0, 100.0, true), (listing.price, listing.originalPrice, listing.onSale));

			// A gems payment the balance does not cover refills the batch first once the interval is over.
			Buy(store, "rent", "rent");
			Assert.Equal(0, store.GetVCCount("gems"));
			SetLastFill(61);
			// The feature's 5 gems are not covered, so the batch refills 50 first; then 50 - 5 =
			// 45.
			Buy(store, "feat");
			Assert.Equal(50 - 5, store.GetVCCount("gems"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
