/*
 * Driver that forwards purchases, spent virtual currency and achieved levels to the Facebook
 * wrapper it was constructed with. Earned currency and all other calls are ignored.
 */
using System.Collections.Generic;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;

namespace TaldeDex.Internal {
internal class AnalyticsFacebook : IAnalyticsDriver {
	IFacebookInternal facebook;

	public AnalyticsFacebook(IFacebookInternal facebookImpl) {
		facebook = facebookImpl;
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
		// Price is narrowed to float for this wrapper. Only SKU, price and currency are sent.
		facebook.LogPurchase(listing.sku, (float)listing.price, listing.currency);
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
		// Only sinks are reported. The matching SourceVirtualResource below is empty, so earned
		// currency never reaches Facebook.
		facebook.SpentCredits(gemType, amount, itemType, itemId);
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
	}

	public void LevelStarted(int level) {
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		// Level and score only. isTutorial is not forwarded.
		facebook.LevelAchieved(level, score);
	}

	public void LevelFailed(int level, int score) {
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
	}
}
}
