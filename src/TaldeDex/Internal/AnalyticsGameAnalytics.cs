/*
 * Driver that maps analytics calls onto the GameAnalytics wrapper. Screens and generic events
 * become design events built from colon-joined names. Warnings and errors are sent as log
 * messages. Purchases become business events priced in hundredths. Virtual resource, level and
 * custom dimension calls map to their direct wrapper equivalents.
 */
using System.Collections.Generic;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;

namespace TaldeDex.Internal {
internal class AnalyticsGameAnalytics : IAnalyticsDriver {
	IGameAnalytics gameAnalytics;
	GameMetrics gameMetrics;

	public AnalyticsGameAnalytics(IGameAnalytics gameAnalyticsImpl, GameMetrics gameMetrics) {
		gameAnalytics = gameAnalyticsImpl;
		this.gameMetrics = gameMetrics;
	}

	public void EnterScreen(string name) {
		// Screens are design events named "Screen:" plus the screen name, with value 0.
		gameAnalytics.SendDesignEvent("Screen:" + name, 0);
	}

	public void LogError(string logString, string stackTrace, LogType type) {
		// Only Warning and Error are sent. Log, Assert and Exception types are dropped.
		if (type == LogType.Warning) {
			gameAnalytics.LogWarning(logString + " " + stackTrace);
		}
		if (type == LogType.Error) {
			gameAnalytics.LogError(logString + " " + stackTrace);
		}
	}

	public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
		var eventName = category + ":" + action;
		// The label is appended only when it is not exactly the empty string. ("Shop", "Buy", "")
		// gives "Shop:Buy", and ("Shop", "Buy", "Gem") gives "Shop:Buy:Gem". A null label passes
		// the test and gives "Shop:Buy:".
		if (label != string.Empty) eventName += ":" + label;
		// extraParams is not used by this driver.
		gameAnalytics.SendDesignEvent(eventName, value);
	}

	public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
		// Price is sent in hundredths, rounded, e.g. 19.99 becomes 1999.
		gameAnalytics.AddBusinessEventWithCurrency(listing.currency, (int)System.Math.Round(listing.price * 100), itemType, listing.sku, cartType, receipt, storeName, signature);
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
		gameAnalytics.SinkVirtualResource(gemType, amount, itemType, itemId);
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
		gameAnalytics.SourceVirtualResource(gemType, amount, itemType, itemId);
	}

	public void LevelStarted(int level) {
		gameAnalytics.LevelStarted(level);
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		// isTutorial is not forwarded.
		gameAnalytics.LevelAchieved(level, score);
	}

	public void LevelFailed(int level, int score) {
		gameAnalytics.LevelFailed(level, score);
	}

	public void SetUserEmail(string email) {
	}

	public void SetSampleRate(int sampleRate) {
	}

	public void SetLeftHanded(bool active) {
	}

	public void SetRemoteParamsVersion(int version) {
	}

	public void NoMoreTimers(bool noMore) {
	}

	public void AppPause(bool isPaused) {
	}

	public void SendQualityEvent(string eventName) {
	}

	public void SendCustomDimension(int custId, string custString, string value) {
		// Only ids 1, 2 and 3 map to a dimension slot. Any other id is ignored, and custString is
		// unused.
		switch (custId) {
		case 1:
			gameAnalytics.SetCustomDimension01(value);
			break;
		case 2:
			gameAnalytics.SetCustomDimension02(value);
			break;
		case 3:
			gameAnalytics.SetCustomDimension03(value);
			break;
		}
	}
}
}
