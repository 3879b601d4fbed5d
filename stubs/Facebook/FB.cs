// Stand-in for the Facebook SDK's Facebook.Unity.FB: Init succeeds, nobody is logged in, a login
// fails, a Graph call answers with an error unless FBTestHooks set its answer; events go to the log.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		class Result : ILoginResult, IGraphResult {
			public string Error { get; set; }
			public string RawResult { get; set; }
			public bool Cancelled { get; set; }
		}

		internal static Dictionary<string, string> graphAnswers = new Dictionary<string, string>();

		public static bool IsInitialized { get; internal set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null) {
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() {
			Debug.Log("FB activate app");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) {
			Debug.Log("FB app event " + logEvent + " " + valueToSum + " " + MiniJSON.Json.Serialize(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) {
			Debug.Log("FB purchase " + logPurchase + " " + currency + " " + MiniJSON.Json.Serialize(parameters));
		}

		/// <summary>
		/// Permissions are ignored here, as in LogInWithPublishPermissions; the SDK asks the user
		/// to grant them.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(callback);
		}

		static void LogIn(FacebookDelegate<ILoginResult> callback) {
			callback?.Invoke(IsLoggedIn ? new Result() : new Result { Error = "Facebook login is not available" });
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// The method and formData are ignored and nothing is sent, whereas the SDK makes an HTTP
		/// request to the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			string json;
			lock (graphAnswers) {
				graphAnswers.TryGetValue(query, out json);
			}
			if (json == null) {
				string error = "Facebook Graph is not available: " + query;
				callback?.Invoke(new Result { Error = error, RawResult = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } }) });
			}
			else {
				callback?.Invoke(new Result { RawResult = json });
			}
		}
	}
}
