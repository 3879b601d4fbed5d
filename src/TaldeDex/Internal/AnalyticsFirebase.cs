/*
 * Driver that turns each call into a Firebase event: an event name plus a list of "key@value"
 * strings. Purchases also carry the spender profile read from gameMetrics at send time. Custom
 * dimensions are set by name. Error logs, email, sample rate and the remaining settings are
 * ignored.
 */
using System;
using System.Collections.Generic;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;

namespace TaldeDex.Internal {
internal class AnalyticsFirebase : IAnalyticsDriver {
	IFirebase firebase;
	GameMetrics gameMetrics;

	public AnalyticsFirebase(IFirebase firebaseImpl, GameMetrics gameMetrics) {
		firebase = firebaseImpl;
		this.gameMetrics = gameMetrics;
	}

	public void EnterScreen(string name) {
		firebase.SendEvent("EnterScreen", string.Format("name@{0}", name));
	}

	public void LogError(string logString, string stackTrace, LogType type) {
	}

	public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
		// Four fixed slots for category, action, label and value, plus one slot per extra
		// parameter. Null extraParams gives exactly four. Two extras give six, filled at indexes 4
		// and 5.
		string[] parms = new string[4 + (extraParams == null ? 0 : extraParams.Count)];

		parms[0] = string.Format("category@{0}", category);
		parms[1] = string.Format("action@{0}", action);
		parms[2] = string.Format("label@{0}", label);
		parms[3] = string.Format("value@{0}", value);

		if (extraParams != null) {
			int i = 4;
			foreach (KeyValuePair<string, string> parameter in extraParams) {
				// Extras are written in the dictionary's enumeration order as "key@value", after
				// the four fixed entries.
				parms[i] = string.Format("{0}@{1}", parameter.Key, parameter.Value);
				++i;
			}
		}

		firebase.SendEvent("Event", parms);
	}

	public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
		// The spender profile is read from gameMetrics at the moment of each purchase. Item type,
		// cart type, receipt and signature are not sent.
		firebase.SendEvent("Purchase", string.Format("sku@{0}", listing.sku), string.Format("price@{0}", listing.price), string.Format("currency@{0}", listing.currency), string.Format("orderId@{0}", orderId), string.Format("store@{0}", storeName), string.Format("spenderProfile@{0}", gameMetrics.GetSpenderProfile()));
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
		firebase.SendEvent("Sink", string.Format("currency@{0}", gemType), string.Format("itemId@{0}", itemId), string.Format("amount@{0}", amount));
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
		firebase.SendEvent("Source", string.Format("currency@{0}", gemType), string.Format("itemId@{0}", itemId), string.Format("amount@{0}", amount));
	}

	public void LevelStarted(int level) {
		// D5 zero-pads the level to at least five digits, e.g. 42 gives "level@00042", which keeps
		// text order equal to numeric order up to 99999.
		firebase.SendEvent("Progress", "kind@LevelStarted", string.Format("level@{0:D5}", level));
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		firebase.SendEvent("Progress", "kind@LevelAchieved", string.Format("level@{0:D5}", level), string.Format("score@{0}", score));
	}

	public void LevelFailed(int level, int score) {
		firebase.SendEvent("Progress", "kind@LevelFailed", string.Format("level@{0:D5}", level), string.Format("score@{0}", score));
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
		// The dimension is keyed by its name, and custId is ignored.
		firebase.SetCustomDimension(custString, value);
	}
}
}
