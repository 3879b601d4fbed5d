/*
 * IGameAnalytics whose every method returns at once, so design events, error and warning logs,
 * business events, resource flows, the three custom dimensions and level progress all vanish.
 * Since every member returns void, callers see no difference in results from any other
 * IGameAnalytics.
 */
namespace TaldeDex.Internal {
	internal class GameAnalyticsNull : IGameAnalytics {
		public void SendDesignEvent(string eventId, float value) { }
		public void LogError(string msg) { }
		public void LogWarning(string msg) { }
		public void AddBusinessEventWithCurrency(string currency, int priceInCents, string itemType, string itemId, string cartType, string receipt, string store, string signature) { }
		public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) { }
		public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) { }
		public void SetCustomDimension01(string value) { }
		public void SetCustomDimension02(string value) { }
		public void SetCustomDimension03(string value) { }
		public void LevelStarted(int level) { }
		public void LevelAchieved(int level, int score) { }
		public void LevelFailed(int level, int score) { }
	}
}
