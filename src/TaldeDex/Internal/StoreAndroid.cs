/*
 * Passes store calls by name to one Java object created in the constructor, except RequestReview,
 * which opens the app's store web page instead.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class StoreAndroid : IStoreImpl {
		AndroidJavaObject javaObj;
		public StoreAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaStore");
		}
		#region IStoreImpl
		public void RegisterProduct(string sku, bool consumable) {
			javaObj.Call("RegisterProduct", sku, consumable);
		}
		public void Init() {
            // The Java Init receives Services.GetMetaData() as its one argument.
            javaObj.Call("Init", Services.GetMetaData());
		}
		public bool IsReady() {
			return javaObj.Call<bool>("IsReady");
		}
		public void StartPurchase(string sku) {
			javaObj.Call("StartPurchase", sku);
		}
		public void RestorePurchases() {
			javaObj.Call("RestorePurchases");
		}
		/// <summary>
		/// The page is chosen by appending Application.identifier to a fixed address.
		/// </summary>
		public void RequestReview() { Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier); }
		#endregion
	}
}
