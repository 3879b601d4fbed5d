/*
 * Driver that reports to Fabric Answers and Crashlytics. Only purchases, level start, level end
 * and the user email produce calls. Every other method is an empty stub.
 */
using System.Collections.Generic;
using TaldeDex;
using Fabric.Answers;
using Fabric.Crashlytics;
using UnityEngine;

namespace TaldeDex.Internal {
internal class AnalyticsAnswers : IAnalyticsDriver {
	public AnalyticsAnswers() {
	}

	public void EnterScreen(string name) {
	}

	public void LogError(string logString, string stackTrace, LogType type) {
	}

	public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
	}

	public void AdNetworkTotalFailure(string placement) {
	}

	public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
		// Price is converted to decimal, and the true argument marks the purchase as successful.
		// The SKU goes in as the item name.
		Answers.LogPurchase((decimal)listing.price, listing.currency, true, listing.sku, itemType);
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
	}

	public void LevelStarted(int level) {
		// Answers takes the level as a string, so 7 is sent as "7".
		Answers.LogLevelStart(level.ToString());
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		// The same level-end call serves both outcomes, with the success flag true here and false
		// in LevelFailed. isTutorial is not sent.
		Answers.LogLevelEnd(level.ToString(), score, true);
	}

	public void LevelFailed(int level, int score) {
		Answers.LogLevelEnd(level.ToString(), score, false);
	}

	public void SetUserEmail(string email) {
		Crashlytics.SetUserEmail(email);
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
	}
}
}
