/*
 * Passes design, error, business, resource and level events by name to one Java object created in
 * the constructor; no method returns a value, so the outcome on the Java side is not visible here.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class GameAnalyticsAndroid : IGameAnalytics {
		AndroidJavaObject javaObj;
		public GameAnalyticsAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaGameAnalytics");
		}

		public void SendDesignEvent(string eventId, float value) {
			javaObj.Call("SendDesignEvent", eventId, value);
		}

		public void LogError(string msg) {
			javaObj.Call("LogError", msg);
		}

		public void LogWarning(string msg) {
			javaObj.Call("LogWarning", msg);
		}

		/// <summary>
		/// Eight arguments go across in this order; priceInCents is an int, so the Java method must
		/// take an int in second place.
		/// </summary>
		public void AddBusinessEventWithCurrency(string currency, int priceInCents, string itemType, string itemId, string cartType, string receipt, string store, string signature) {
			javaObj.Call("AddBusinessEventWithCurrency", currency, priceInCents, itemType, itemId, cartType, receipt, store, signature);
		}

		public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
			javaObj.Call("SinkVirtualResource", gemType, amount, itemType, itemId);
		}

		public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
			javaObj.Call("SourceVirtualResource", gemType, amount, itemType, itemId);
		}

		/// <summary>
		/// Each dimension slot has its own Java method rather than an index argument.
		/// </summary>
		public void SetCustomDimension01(string value) {
			javaObj.Call("SetCustomDimension01", value);
		}

		public void SetCustomDimension02(string value) {
			javaObj.Call("SetCustomDimension02", value);
		}

		public void SetCustomDimension03(string value) {
			javaObj.Call("SetCustomDimension03", value);
		}

		public void LevelStarted(int level) {
			javaObj.Call("LevelStarted", level);
		}

		/// <summary>
		/// Level calls here carry no tutorial flag.
		/// </summary>
		public void LevelAchieved(int level, int score) {
			javaObj.Call("LevelAchieved", level, score);
		}

		public void LevelFailed(int level, int score) {
			javaObj.Call("LevelFailed", level, score);
		}
	}
}
