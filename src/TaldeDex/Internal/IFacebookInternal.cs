/*
 * Internal side of the Facebook service; GetPublicInterface hands out the IFacebook view, and the
 * rest take metrics, activation, levels and spending.
 */
namespace TaldeDex.Internal {
	public interface IFacebookInternal {
		void SetGameMetrics(GameMetrics gameMetrics);
		IFacebook GetPublicInterface();
		void ActivateApp();
		void LevelAchieved(int level, int score);
		void LogPurchase(string sku, float price, string currency);
		void SpentCredits(string gemType, float amount, string itemType, string itemId);
	}
}
