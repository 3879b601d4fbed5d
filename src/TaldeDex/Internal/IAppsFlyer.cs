/*
 * Tracking contract: purchase revenue with currency, level and score, spent credits, quality
 * events and user email; AppsFlyerNull ignores all of it.
 */
namespace TaldeDex.Internal {
	public interface IAppsFlyer {
		void TrackPurchaseEvent(double revenue, string contentType, string contentId, string currency);
		void TrackLevelAchieved(int level, int score);
		void TrackSpentCredits(string gemType, float amount, string itemType, string itemId);
		void SendQualityEvent(string eventName);
		void SetUserEmail(string email);
	}
}
