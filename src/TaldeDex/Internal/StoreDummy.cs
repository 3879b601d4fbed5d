using System;

namespace TaldeDex.Internal {
	internal class StoreDummy : IStoreImpl {
		public void RegisterProduct(string sku, bool consumable) { }
		public void Init() { }
		public bool IsReady() { return true; }
		public void StartPurchase(string sku) { throw new NotImplementedException("[store]"); }
		public void RestorePurchases() { }
		public void RequestReview() { Log.d("TaldeDex.StoreDummy::RequestReview()"); }
	}
}
