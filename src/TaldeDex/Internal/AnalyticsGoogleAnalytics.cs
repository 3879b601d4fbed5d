/*
 * Driver that maps analytics calls onto the Google Analytics wrapper. Screens, exceptions and
 * events pass through directly. Purchases have every null string replaced with empty and carry the
 * spender profile. Resources and level progress are encoded as events with fixed categories.
 * Sample rate and custom dimensions are set by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;
using Debug = UnityEngine.Debug;

namespace TaldeDex.Internal {
internal class AnalyticsGoogleAnalytics : IAnalyticsDriver {
	IGoogleAnalytics googleAnalytics;
	GameMetrics gameMetrics;

	public AnalyticsGoogleAnalytics(IGoogleAnalytics googleAnalyticsImpl, GameMetrics gameMetrics) {
		googleAnalytics = googleAnalyticsImpl;
		this.gameMetrics = gameMetrics;
	}

	public void EnterScreen(string name) {
		googleAnalytics.SendScreen(name);
	}

	public void LogError(string logString, string stackTrace, LogType type) {
		// Every type except LogType.Log, warnings included, is sent as a non-fatal exception, with
		// message and stack trace joined by a space.
		if (type != LogType.Log) googleAnalytics.SendException(logString + " " + stackTrace, false);
	}

	public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
		// extraParams is not used by this driver.
		googleAnalytics.SendEvent(category, action, label, value);
	}

	public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
		// Each string argument is replaced with string.Empty when null. GetSpenderProfile is
		// called once for the test and again for the value.
		googleAnalytics.SendPurchase(listing.sku != null ? listing.sku : string.Empty,
		                             listing.price, listing.currency != null ? listing.currency : string.Empty, listing.category != null ? listing.category : string.Empty,
		                             orderId != null ? orderId : string.Empty,
		                             storeName != null ? storeName : string.Empty,
		                             gameMetrics.GetSpenderProfile() != null ? gameMetrics.GetSpenderProfile() : string.Empty
		                            );
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
		// The float amount is truncated to long, so 2.7 is sent as 2. Item type is not sent.
		googleAnalytics.SendEvent("Sink", gemType, itemId, (long)amount);
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
		googleAnalytics.SendEvent("Source", gemType, itemId, (long)amount);
	}

	public void LevelStarted(int level) {
		// The label is the level zero-padded to five digits, e.g. 42 gives "00042". The value is 0
		// for a start and the score for achieved or failed.
		googleAnalytics.SendEvent("Progress", "LevelStarted", string.Format("{0:D5}", level), 0);
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		googleAnalytics.SendEvent("Progress", "LevelAchieved", string.Format("{0:D5}", level), score);
	}

	public void LevelFailed(int level, int score) {
		googleAnalytics.SendEvent("Progress", "LevelFailed", string.Format("{0:D5}", level), score);
	}

	public void SetUserEmail(string email) {
	}

	public void SetSampleRate(int sampleRate) {
		googleAnalytics.SetSampleRate(sampleRate);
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
		// The dimension is keyed by custId, and custString is ignored.
		googleAnalytics.SetCustomDimension(custId, value);
	}
}
}
