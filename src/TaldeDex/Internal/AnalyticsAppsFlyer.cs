/*
 * Driver that forwards purchases, achieved levels, the user email and quality events to the
 * AppsFlyer wrapper it was constructed with. All other methods are empty stubs.
 */
using System.Collections.Generic;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;

namespace TaldeDex.Internal {
internal class AnalyticsAppsFlyer : IAnalyticsDriver {
	IAppsFlyer appsFlyer;

	public AnalyticsAppsFlyer(IAppsFlyer appsFlyerImpl) {
		appsFlyer = appsFlyerImpl;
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
		// Argument order for this wrapper is price, item type, SKU, currency. The order ID, store,
		// receipt and signature are not passed.
		appsFlyer.TrackPurchaseEvent(listing.price, itemType, listing.sku, listing.currency);
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
	}

	public void LevelStarted(int level) {
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		// Only level and score are forwarded. isTutorial is dropped.
		appsFlyer.TrackLevelAchieved(level, score);
	}

	public void LevelFailed(int level, int score) {
	}

	public void SetUserEmail(string email) {
		appsFlyer.SetUserEmail(email);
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
		// The event name is passed on unchanged.
		appsFlyer.SendQualityEvent(eventName);
	}

	public void SendCustomDimension(int custId, string custString, string value) {
	}
}
}
