/*
 * Analytics facade: drivers are registered and unregistered, and the other calls cover screens,
 * errors, events, purchases, ad-network outcomes, virtual currency flow, levels, user settings and
 * custom dimensions. Most reporting methods match IAnalyticsDriver's by name, but SendEvent here
 * has optional label and value and no extra parameters, and the ad-network, remote-parameter and
 * custom-dimension callback methods have no driver counterpart.
 */
using UnityEngine;

namespace TaldeDex {
	public interface IAnalytics {
		void RegisterDriver(IAnalyticsDriver driver);
		void UnregisterDriver(IAnalyticsDriver driver);
		/// <summary>
		/// Takes a path plus an index into it, the same signature as IRemoteConfigReceiver's.
		/// </summary>
		bool UpdateParamFromRemote(string[] path, int idx, object value);
		void EnterScreen(string name);
		void LogError(string logString, string stackTrace, LogType type);
		void SendEvent(string category, string action, string label = "", long value = 0);
		void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature);
		void AdNetworkTotalFailure(string placement);
		void AdNetworkDisplayedAd(string network);
		void AdNetworkFailed(string network);
		void AdNetworkNotReady(string network);
		void AdNetworkTryDisplay(string network);
		void AdNetworkClickedAd(string network);
		void SinkVirtualResource(string gemType, float amount, string itemType, string itemId);
		void SourceVirtualResource(string gemType, float amount, string itemType, string itemId);
		void LevelStarted(int level);
		void LevelAchieved(int level, int score, bool isTutorial);
		void LevelFailed(int level, int score);
		void SetUserEmail(string email);
		void SetSampleRate(int sampleRate);
		void SetLeftHanded(bool active);
		void SetRemoteParamsVersion(int version);
		void NoMoreTimers(bool noMore);
		void AppPause(bool isPaused);
		void SendQualityEvent(string eventName);
		void SetCustomDimensionCallback(CustomDimensionCallback callback);
		/// <summary>
		/// data defaults to null when the trigger alone is given.
		/// </summary>
		void SetCustomDimension(CustomDimensionTrigger trigger, string data = null);
		void SendCustomDimension(int custId, string custString, string value);
	}
}
