/*
 * Implements the public and internal Facebook interfaces with fixed answers: never logged in, no
 * publish permissions, empty ids and data, no picture. Only Login does anything beyond returning,
 * passing its own name to Log.d. GetPublicInterface returns this same object, so both views share
 * one instance.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace TaldeDex.Internal {
	internal class FacebookDummy : IFacebook, IFacebookInternal {
		public void SetGameMetrics(GameMetrics gameMetrics) { }
		public IFacebook GetPublicInterface() { return this; }
		public void ActivateApp() { }
		public void LevelAchieved(int level, int score) { }
		public void LogPurchase(string sku, float price, string currency) { }
		public void SpentCredits(string gemType, float amount, string itemType, string itemId) { }

		public bool UpdateParamFromRemote(string[] path, int idx, object value) { return false; }
		public void Login() { Log.d("TaldeDex.FacebookDummy::Login()"); }
		public bool IsLoggedIn() { return false; }
		public void Logout() { }
		public string GetUserId() { return String.Empty; }
		public string GetUserData() { return String.Empty; }
		public bool HavePublishPermissions() { return false; }
		public void AskPublishPermissions() { }
		public void SubmitScore(int score) { }
		public void CheckScore(IGraphResult result, int score) { }
		public void GetLeaderboardScores(int maxResults) { }
		/// <summary>
		/// A fresh empty array on each call, never null, so callers can enumerate it directly.
		/// </summary>
		public IEnumerable<string> GetPermissions() { return new string[0]; }
		/// <summary>
		/// Returns null, so callers must handle a missing picture.
		/// </summary>
		public Texture2D GetProfilePicture(string id) { return null; }
		public void SetDefaultProfilePicture(Texture2D tex) { }
	}
}
