/*
 * Per-driver sink holding the reporting half of IAnalytics; SendEvent here always receives label,
 * value and an extraParams dictionary, with no defaults. GameMetrics implements it, keeping only
 * purchases, sinks and achieved levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TaldeDex {
	public interface IAnalyticsDriver {
		void EnterScreen(string name);
		void LogError(string logString, string stackTrace, LogType type);
		void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams);
		void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature);
		/// <summary>
		/// Sink and Source share one signature, so argument order matters: gemType, amount,
		/// itemType, itemId.
		/// </summary>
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
		void SendCustomDimension(int custId, string custString, string value);
	}
}
