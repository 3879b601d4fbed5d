// Not Facebook API: the test's own calls that put a logged-in user and Graph answers into the FB stand-in.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity {
	public static class FBTestHooks {
		// Also answers "/me/permissions" with the given permissions granted.
		public static void LogIn(string userId, params string[] permissions) {
			AccessToken.CurrentAccessToken = new AccessToken(userId, "token-" + userId);
			var data = permissions.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList();
			SetGraphAnswer("/me/permissions", MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } }));
		}

		public static void SetGraphAnswer(string path, string json) {
			lock (FB.graphAnswers) {
				FB.graphAnswers[path] = json;
			}
		}

		public static void Reset() {
			AccessToken.CurrentAccessToken = null;
			FB.IsInitialized = false;
			lock (FB.graphAnswers) {
				FB.graphAnswers.Clear();
			}
		}
	}
}
