using System;

namespace TaldeDex.Internal {
	public class Store : IStore {
		[Serializable]
		public class Memento {
			public SerializableDictionary<string, bool> features = new SerializableDictionary<string, bool>();
			public SerializableDictionary<string, ProtectedInt> gems = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, ProtectedInt> absGems = new SerializableDictionary<string, ProtectedInt>();
			public SerializableDictionary<string, GameTimer> timers = new SerializableDictionary<string, GameTimer>();

			public void CheckFeatureInit(string feature) {
				if (!features.ContainsKey(feature)) features[feature] = false;
			}

			public void CheckGemInit(string gemType) {
				if (!gems.ContainsKey(gemType)) gems[gemType] = 0;
				if (!absGems.ContainsKey(gemType)) absGems[gemType] = 0;
			}

			public void CheckTimerInit(string timer) { throw new NotImplementedException("[store]"); }

			public int AddInventory(string sku, int count) { throw new NotImplementedException("[store]"); }

			public int CountInventory(string sku) { throw new NotImplementedException("[store]"); }
		}

		[Serializable]
		public class BatchInfo {
			public ProtectedInt count;
			public DateTime lastFill;
		}

		public Store(IStoreImpl storeImpl, IPersistentStorage storage, IAnalytics analytics) { throw new NotImplementedException("[store]"); }

		public int GetVCCount(string gemType) { throw new NotImplementedException("[store]"); }

		public ProductListing GetProductListing(string sku) { throw new NotImplementedException("[store]"); }

		public bool CanPurchase(string sku) { throw new NotImplementedException("[store]"); }

		public void StartPurchase(string sku) { throw new NotImplementedException("[store]"); }

		public void ResetProductPriceFactor(string sku) { throw new NotImplementedException("[store]"); }

		public IGameTimer GetTimer(string timerId) { throw new NotImplementedException("[store]"); }

		public void ConsumeGemsToActivateProduct(string gemType, int count, IProduct product) { throw new NotImplementedException("[store]"); }

		public bool IsFeatureActive(string feature) { throw new NotImplementedException("[store]"); }

		public void SetMinSpentNoAds(float minSpent) { throw new NotImplementedException("[store]"); }

		public void RegisterProduct(IProduct product) { throw new NotImplementedException("[store]"); }

		public void AddReferencePrice(string sku, double price) { throw new NotImplementedException("[store]"); }

		public void AddReferenceCategory(string sku, string category) { throw new NotImplementedException("[store]"); }

		public void RegisterGameTimer(string timerId, int cooldown, int rounds, string unlockSku, string unlockFeature, string rentSku, int rentTime, string unlockInRentSku, int unlockInRentOffset, string inventoryRoundsSku) { throw new NotImplementedException("[store]"); }

		public void ConfigureBatchParams(string type, int lowLevel, int minsToFill, int fillCount) { throw new NotImplementedException("[store]"); }

		public void RegisterFeature(string feature, bool active) { throw new NotImplementedException("[store]"); }

		public GameDaily RegisterGameDaily(string id) { throw new NotImplementedException("[store]"); }

		public void AddUnlockOrder(string id) { throw new NotImplementedException("[store]"); }
	}
}
