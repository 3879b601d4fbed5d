using System.Collections.Generic;

namespace TaldeDex.Internal {
	/// <summary>
	/// The billing stand-in: every in-app purchase answers through PlatformServices, as the native
	/// billing does, unpaid unless a test has set paid.
	/// </summary>
	internal class StoreDummy : IStoreImpl {
		public static bool paid = false;

		public void RegisterProduct(string sku, bool consumable) { }
		public void Init() { }
		public bool IsReady() { return true; }
		public void StartPurchase(string sku) {
			Log.d("TaldeDex.StoreDummy::StartPurchase({0}) paid = {1}", sku, paid);
			var answer = new Dictionary<string, object> { { "sku", sku }, { "active", paid }, { "orderId", "dummy" }, { "storeName", "dummy" } };
			UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendProductActivation", MiniJSON.Json.Serialize(answer));
		}
		public void RestorePurchases() { }
		public void RequestReview() { Log.d("TaldeDex.StoreDummy::RequestReview()"); }
	}
}
