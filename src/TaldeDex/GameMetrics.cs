/*
 * The constructor picks the memento once: the saved one when the key holds the current version,
 * otherwise a new one registered with storage. Every getter and driver method then reads or
 * changes that single object in place. Left-handedness is kept apart in GameSettings, not in the
 * memento.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex.Internal;

namespace TaldeDex {
	/// <summary>
	/// The player's figures for analytics and cloud save, kept in a saved memento. Play time grows with
	/// unscaled time on the scene's PlatformServices; the rest arrives as an analytics driver: scores
	/// from LevelAchieved, features from the store's purchase (real money) and sink (virtual currency)
	/// reports, the spender profile from any real-money purchase.
	/// </summary>
	public class GameMetrics : IGameMetrics, IAnalyticsDriver {
		[Serializable]
		public class Memento {
			public double playTimeSeconds;
			public int maxScore;
			public int facebookFriends;
			public int featuresBought;
			public int featuresUnlocked;
			public bool spender;
		}

		const string SAVE_KEY = "_GAMEMETRICS";
		const int SAVE_VERSION = 1;
		const string KEY_LEFTHANDED = "_LEFTHANDED";
		const string FEATURE = "feature";

		Memento memento;
		GameSettings gameSettings;

		public GameMetrics(IPersistentStorage storage, GameSettings gameSettings) {
			this.gameSettings = gameSettings;
			// An older or newer saved version is treated like no save: the data is ignored and all
			// figures restart from zero.
			if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
				memento = storage.Load<Memento>(SAVE_KEY);
			} else {
				memento = new Memento();
				storage.Register(SAVE_KEY, memento, SAVE_VERSION);
			}
			// Needs a PlatformServices in the scene; play time stops counting if that object's
			// GameObject is deactivated or destroyed.
			UnityEngine.Object.FindObjectOfType<PlatformServices>().StartCoroutine(CountPlayTime());
		}

		IEnumerator CountPlayTime() {
			while (true) {
				// Yielding first means the starting frame adds nothing; each later frame adds its
				// unscaled delta, so it keeps counting at time scale zero.
				yield return null;
				memento.playTimeSeconds += Time.unscaledDeltaTime;
			}
		}

		public bool IsLeftHanded() { return gameSettings.GetBool(KEY_LEFTHANDED, false); }

		/// <summary>Features paid with real money.</summary>
		public int GetFeaturesBought() { return memento.featuresBought; }

		public int GetMaxScoreAchieved() { return memento.maxScore; }

		public int GetFacebookFriends() { return memento.facebookFriends; }

		/// <summary>Features paid with virtual currency.</summary>
		public int GetFeaturesUnlocked() { return memento.featuresUnlocked; }

		public string GetSpenderProfile() { return memento.spender ? "spender" : "non_spender"; }

		public void SetFacebookFriends(int count) { memento.facebookFriends = count; }

		public TimeSpan GetPlayTime() { return TimeSpan.FromSeconds(memento.playTimeSeconds); }

		#region IAnalyticsDriver
		/// <summary>
		/// Any purchase sets spender for good; featuresBought rises only when itemType equals
		/// feature exactly, case-sensitive.
		/// </summary>
		public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
			memento.spender = true;
			if (itemType == FEATURE) memento.featuresBought++;
		}

		/// <summary>
		/// Adds one per call whatever the amount or currency, e.g. a sink of 0 gems on a feature
		/// still counts.
		/// </summary>
		public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
			if (itemType == FEATURE) memento.featuresUnlocked++;
		}

		/// <summary>
		/// Only a strictly higher score replaces the best, tutorial levels included; e.g. with a
		/// best of 120, a score of 120 or 80 leaves it at 120.
		/// </summary>
		public void LevelAchieved(int level, int score, bool isTutorial) {
			if (score > memento.maxScore) memento.maxScore = score;
		}

		public void SetLeftHanded(bool active) { gameSettings.SetBool(KEY_LEFTHANDED, active); }

		/// <summary>
		/// These driver methods do nothing, so those reports leave the metrics unchanged.
		/// </summary>
		public void EnterScreen(string name) { }
		public void LogError(string logString, string stackTrace, LogType type) { }
		public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) { }
		public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) { }
		public void LevelStarted(int level) { }
		public void LevelFailed(int level, int score) { }
		public void SetUserEmail(string email) { }
		public void SetSampleRate(int sampleRate) { }
		public void SetRemoteParamsVersion(int version) { }
		public void NoMoreTimers(bool noMore) { }
		public void AppPause(bool isPaused) { }
		public void SendQualityEvent(string eventName) { }
		public void SendCustomDimension(int custId, string custString, string value) { }
		#endregion
	}
}
