/*
 * A MonoBehaviour that meets the analytics driver interface only to display the current screen
 * name, while its Update loop measures frame rate and shows it as a whole number; every other
 * analytics call has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace TaldeDex.Internal {
	public class DebugHUD : MonoBehaviour, IAnalyticsDriver {
		public Text fpsField;
		public Text screenField;
		public Text memoryField;
		private int frameCount;
		private float dt;
		private float fps;
		/// <summary>
		/// Refreshes per second; a measuring window closes once accumulated time exceeds 1/4 = 0.25
		/// s.
		/// </summary>
		private float updateRate = 4.0f;

		/// <summary>
		/// Clears the fps and memory labels; the fps label stays empty until the first window
		/// closes.
		/// </summary>
		private void Start() {
			fpsField.text = String.Empty;
			memoryField.text = String.Empty;
		}

		/// <summary>
		/// For example, 16 frames over 0.27 s gives 59 fps. The next window starts from zero time as
		/// it starts from zero frames.
		/// </summary>
		private void Update() {
			frameCount++;
			dt += Time.deltaTime;
			if (dt > 1.0f / updateRate) {
				fps = frameCount / dt;
				frameCount = 0;
				dt = 0;
				UpdateFields();
			}
		}

		/// <summary>
		/// Rounds to the nearest integer, so 59.3 shows as 59.
		/// </summary>
		private void UpdateFields() {
			fpsField.text = Mathf.RoundToInt(fps).ToString();
		}

		/// <summary>
		/// The only interface call with an effect here: the label shows the last screen name passed
		/// in.
		/// </summary>
		public void EnterScreen(string name) { screenField.text = name; }
		public void LogError(string logString, string stackTrace, LogType type) { }
		public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) { }
		public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) { }
		public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) { }
		public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) { }
		public void LevelStarted(int level) { }
		public void LevelAchieved(int level, int score, bool isTutorial) { }
		public void LevelFailed(int level, int score) { }
		public void SetUserEmail(string email) { }
		public void SetSampleRate(int sampleRate) { }
		public void SetLeftHanded(bool active) { }
		public void SetRemoteParamsVersion(int version) { }
		public void NoMoreTimers(bool noMore) { }
		public void AppPause(bool isPaused) { }
		public void SendQualityEvent(string eventName) { }
		public void SendCustomDimension(int custId, string custString, string value) { }
	}
}
