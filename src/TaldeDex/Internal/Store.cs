using System;
using System.Collections.Generic;

namespace TaldeDex.Internal {
	/// <summary>
	/// The SDK's store: the products registered from the store settings, the player's currencies,
	/// features, timers and inventory in a memento kept in the persistent storage, the platform's
	/// billing for in-app products and the gem batch refill.
	/// </summary>
	public class Store : IStore {
		const string KEY = "_STORE";
		const int VERSION = 1;

		[Serializable]
		public class Memento {
			public SerializableDictionary<string, bool> features = new SerializableDictionary<string, bool>();
			public SerializableDictionary<string, ProtectedInt> gems = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, ProtectedInt> absGems = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, GameTimer> timers = new SerializableDictionary<string, GameTimer>();
			public SerializableDictionary<string, int> inventory = new SerializableDictionary<string, int>();
			public SerializableDictionary<string, BatchInfo> batches = new SerializableDictionary<string, BatchInfo>();

			public void CheckFeatureInit(string feature) {
				if (!features.ContainsKey(feature)) features[feature] = false;
			}

			public void CheckGemInit(string gemType) {
				if (!gems.ContainsKey(gemType)) gems[gemType] = 0;
				if (!absGems.ContainsKey(gemType)) absGems[gemType] = 0;
			}

			public void CheckTimerInit(string timer) {
				if (!timers.ContainsKey(timer)) timers[timer] = new GameTimer();
			}

			public int AddInventory(string sku, int count) {
				inventory[sku] = CountInventory(sku) + count;
				return inventory[sku];
			}

			public int CountInventory(string sku) {
				int count;
				return inventory.TryGetValue(sku, out count) ? count : 0;
			}
		}

		[Serializable]
		public class BatchInfo {
			public ProtectedInt count;
			public DateTime lastFill;
		}

		public event Action<string, int> OnBalanceChanged;
		public event Action<string> OnPurchaseCompleted;
		public event Action<string> OnPurchaseFailed;

		IStoreImpl storeImpl;
		IPersistentStorage storage;
		Analytics analytics;
		Memento memento;
		Dictionary<string, IProduct> products = new Dictionary<string, IProduct>();
		StoreVCBatchHandler batchHandler = new StoreVCBatchHandler();

		public Store(IStoreImpl storeImpl, IPersistentStorage storage, IAnalytics analytics) {
			this.storeImpl = storeImpl;
			this.storage = storage;
			this.analytics = (Analytics)analytics;
			memento = storage.Load<Memento>(KEY);
			storage.Register(KEY, memento, VERSION);
			storeImpl.Init();
		}

		public int GetVCCount(string gemType) {
			ProtectedInt count;
			return memento.gems.TryGetValue(gemType, out count) ? count : 0;
		}

		public ProductListing GetProductListing(string sku) {
			return products[sku].GetListing();
		}

		/// <summary>
		/// A product whose listing is priced in a virtual currency also needs the balance to cover it.
		/// </summary>
		public bool CanPurchase(string sku) {
			IProduct product = products[sku];
			ProductListing listing = product.GetListing();
			bool paidInVC = listing.currency != null && memento.gems.ContainsKey(listing.currency);
			return product.CanPurchase(memento) && (!paidInVC || GetVCCount(listing.currency) >= listing.price);
		}

		public void StartPurchase(string sku) {
			if (!products[sku].purchaseIntent(this, storeImpl)) {
				Failed(sku);
			}
		}

		public void ResetProductPriceFactor(string sku) {
			products[sku].ResetPriceFactor();
			storage.SaveAll();
		}

		public IGameTimer GetTimer(string timerId) {
			return memento.timers[timerId];
		}

		/// <summary>
		/// Pays a product in virtual currency: when the balance covers count it is taken off and the
		/// product activated; otherwise nothing is bought. A gems payment may refill the gem batch first.
		/// </summary>
		public void ConsumeGemsToActivateProduct(string gemType, int count, IProduct product) {
			var before = Balances();
			if (gemType == "gems") {
				SyncBatch();
				batchHandler.TryToFillIfNeeded(memento.batches, count);
				AddBatchFill();
			}
			memento.CheckGemInit(gemType);
			if (memento.gems[gemType] < count) {
				Commit(before);
				Failed(product.GetSku());
				return;
			}
			memento.gems[gemType] = memento.gems[gemType] - count;
			analytics.SinkVirtualResource(gemType, count, product.GetProductType(), product.GetSku());
			product.Activate(memento, true, analytics);
			Commit(before);
			Completed(product.GetSku());
		}

		/// <summary>
		/// The billing's answer to an in-app purchase, by PlatformServices: an active answer activates
		/// the product and, unless restoring, registers the purchase with analytics.
		/// </summary>
		public void ActivateProduct(MessageProductActivation msg) {
			IProduct product = products[msg.sku];
			if (!msg.active) {
				Failed(msg.sku);
				return;
			}
			var before = Balances();
			product.Activate(memento, true, analytics);
			if (!msg.restoring) {
				analytics.RegisterPurchase(product.GetListing(), msg.orderId, msg.storeName, product.GetProductType(), msg.cartType, msg.receipt, msg.signature);
			}
			Commit(before);
			Completed(msg.sku);
		}

		/// <summary>
		/// The billing's listing of an in-app product, by PlatformServices.
		/// </summary>
		public void UpdateListing(MessageProductListing msg) {
			products[msg.sku].UpdateListing(msg);
		}

		/// <summary>
		/// A remote parameter: under "products" the SKU names the product, under "batch" the gem batch
		/// takes it. An unknown SKU is ignored.
		/// </summary>
		public bool UpdateParamFromRemote(string[] path, int idx, object value) {
			switch (path[idx]) {
			case "products":
				IProduct product;
				var receiver = products.TryGetValue(path[idx + 1], out product) ? product as IRemoteConfigReceiver : null;
				return receiver != null && receiver.UpdateParamFromRemote(path, idx + 2, value);
			case "batch":
				return batchHandler.UpdateParamFromRemote(path, idx + 1, value);
			}
			return false;
		}

		public bool IsFeatureActive(string feature) {
			bool active;
			return memento.features.TryGetValue(feature, out active) && active;
		}

		/// <summary>
		/// Nothing reads it: the game sells no ad removal.
		/// </summary>
		public void SetMinSpentNoAds(float minSpent) { }

		public void RegisterProduct(IProduct product) {
			products[product.GetSku()] = product;
			product.Register(storeImpl, memento);
		}

		public void AddReferencePrice(string sku, double price) {
			products[sku].SetReferencePrice(price);
		}

		public void AddReferenceCategory(string sku, string category) {
			products[sku].SetReferenceCategory(category);
		}

		/// <summary>
		/// Only the cooldown and the rent time are used; the saved timer keeps its state.
		/// </summary>
		public void RegisterGameTimer(string timerId, int cooldown, int rounds, string unlockSku, string unlockFeature, string rentSku, int rentTime, string unlockInRentSku, int unlockInRentOffset, string inventoryRoundsSku) {
			memento.CheckTimerInit(timerId);
			memento.timers[timerId].cooldown = cooldown;
			memento.timers[timerId].rentTime = rentTime;
		}

		/// <summary>
		/// The batch settings come with the store settings at start, so the batch is checked then.
		/// </summary>
		public void ConfigureBatchParams(string type, int lowLevel, int minsToFill, int fillCount) {
			batchHandler.SetBatchParams(type, lowLevel, minsToFill, fillCount);
			var before = Balances();
			SyncBatch();
			batchHandler.Check(memento.batches);
			AddBatchFill();
			Commit(before);
		}

		/// <summary>
		/// A saved feature keeps its state; active is the value of a new one.
		/// </summary>
		public void RegisterFeature(string feature, bool active) {
			if (!memento.features.ContainsKey(feature)) memento.features[feature] = active;
		}

		public GameDaily RegisterGameDaily(string id) {
			return new GameDaily();
		}

		/// <summary>
		/// Nothing reads it: the game's timers have no unlock order.
		/// </summary>
		public void AddUnlockOrder(string id) { }

		/// <summary>
		/// The "gems" batch follows the gems balance; a new one counts its wait from now.
		/// </summary>
		void SyncBatch() {
			if (!memento.batches.ContainsKey("gems")) {
				memento.batches["gems"] = new BatchInfo { lastFill = DateTime.Now };
			}
			memento.batches["gems"].count = GetVCCount("gems");
		}

		void AddBatchFill() {
			int fill = memento.batches["gems"].count - GetVCCount("gems");
			if (fill > 0) {
				memento.CheckGemInit("gems");
				memento.gems["gems"] = memento.gems["gems"] + fill;
				memento.absGems["gems"] = memento.absGems["gems"] + fill;
			}
		}

		Dictionary<string, int> Balances() {
			var balances = new Dictionary<string, int>();
			foreach (var gem in memento.gems) balances[gem.Key] = gem.Value;
			return balances;
		}

		/// <summary>
		/// Saves the memento and tells the listeners of each balance that changed.
		/// </summary>
		void Commit(Dictionary<string, int> before) {
			storage.SaveAll();
			foreach (var gem in Balances()) {
				int old;
				if ((!before.TryGetValue(gem.Key, out old) || old != gem.Value) && OnBalanceChanged != null) {
					OnBalanceChanged(gem.Key, gem.Value);
				}
			}
		}

		void Completed(string sku) {
			if (OnPurchaseCompleted != null) OnPurchaseCompleted(sku);
		}

		void Failed(string sku) {
			if (OnPurchaseFailed != null) OnPurchaseFailed(sku);
		}
	}
}
