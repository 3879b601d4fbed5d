// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken: set only through FBTestHooks.LogIn.
namespace Facebook.Unity {
	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; }
		public string TokenString { get; }

		internal AccessToken(string userId, string tokenString) {
			UserId = userId;
			TokenString = tokenString;
		}
	}
}
