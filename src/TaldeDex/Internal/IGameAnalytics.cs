/*
 * Analytics contract for design events, logs, business events priced in integer cents, currency
 * sink and source, three numbered custom dimensions and level progress. Unlike IAnalyticsDriver,
 * LevelAchieved here has no tutorial flag.
 */
namespace TaldeDex.Internal {
	public interface IGameAnalytics {
		void SendDesignEvent(string eventId, float value);
		void LogError(string msg);
		void LogWarning(string msg);
		void AddBusinessEventWithCurrency(string currency, int priceInCents, string itemType, string itemId, string cartType, string receipt, string store, string signature);
		void SinkVirtualResource(string gemType, float amount, string itemType, string itemId);
		void SourceVirtualResource(string gemType, float amount, string itemType, string itemId);
		void SetCustomDimension01(string value);
		void SetCustomDimension02(string value);
		void SetCustomDimension03(string value);
		void LevelStarted(int level);
		void LevelAchieved(int level, int score);
		void LevelFailed(int level, int score);
	}
}
