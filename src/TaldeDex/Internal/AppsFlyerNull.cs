/*
 * IAppsFlyer whose every tracking call returns without doing anything, so calls to it have no
 * effect.
 */
namespace TaldeDex.Internal {
	internal class AppsFlyerNull : IAppsFlyer {
		public void TrackPurchaseEvent(double revenue, string contentType, string contentId, string currency) { }
		public void TrackLevelAchieved(int level, int score) { }
		public void TrackSpentCredits(string gemType, float amount, string itemType, string itemId) { }
		public void SendQualityEvent(string eventName) { }
		public void SetUserEmail(string email) { }
	}
}
