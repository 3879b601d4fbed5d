/*
 * Passes screen, exception, event, purchase and sampling calls by name to one Java object created
 * in the constructor; none returns a value.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class GoogleAnalyticsAndroid : IGoogleAnalytics {
		AndroidJavaObject javaObj;
		public GoogleAnalyticsAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaGoogleAnalytics");
		}

		public void SendScreen(string name) {
			javaObj.Call("SendScreen", name);
		}

		public void SendException(string description, bool isFatal) {
			javaObj.Call("SendException", description, isFatal);
		}

		/// <summary>
		/// The dimension is chosen by an int index, not by name.
		/// </summary>
		public void SetCustomDimension(int index, string value) {
			javaObj.Call("SetCustomDimension", index, value);
		}

		/// <summary>
		/// value is a long, so the Java method must take a long in fourth place.
		/// </summary>
		public void SendEvent(string category, string action, string label, long value) {
			javaObj.Call("SendEvent", category, action, label, value);
		}

		public void SendPurchase(string sku, double price, string currency, string category, string orderId, string storeName, string spenderProfile) {
			javaObj.Call("SendPurchase", sku, price, currency, category, orderId, storeName, spenderProfile);
		}

		public void SetSampleRate(int sampleRate) {
			javaObj.Call("SetSampleRate", sampleRate);
		}
	}
}
