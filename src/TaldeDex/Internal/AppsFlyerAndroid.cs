/*
 * Passes tracking calls by name to one Java object created in the constructor; arguments go across
 * in the order given, so each Java method needs parameters of matching types in that order.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	internal class AppsFlyerAndroid : IAppsFlyer {
		AndroidJavaObject javaObj;
		public AppsFlyerAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaAppsFlyer");
		}

		public void TrackPurchaseEvent(double revenue, string contentType, string contentId, string currency) {
			javaObj.Call("TrackPurchaseEvent", revenue, contentType, contentId, currency);
		}

		public void TrackLevelAchieved(int level, int score) {
			javaObj.Call("TrackLevelAchieved", level, score);
		}

		/// <summary>
		/// amount stays a float across the bridge.
		/// </summary>
		public void TrackSpentCredits(string gemType, float amount, string itemType, string itemId) {
			javaObj.Call("TrackSpentCredits", gemType, amount, itemType, itemId);
		}

		public void SendQualityEvent(string eventName) {
			javaObj.Call("SendQualityEvent", eventName);
		}

		public void SetUserEmail(string email) {
			javaObj.Call("SetUserEmail", email);	
		}

	}
}
