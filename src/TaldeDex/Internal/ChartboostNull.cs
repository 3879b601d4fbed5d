/*
 * IChartboost whose Init and caching do nothing and whose every show or readiness query returns
 * false, so no ad is ever reported shown or ready.
 */
namespace TaldeDex.Internal {
	internal class ChartboostNull : IChartboost {
		public void Init() { }
		public bool ShowInterstitial(string placement) { return false; }
		public bool ShowRewardedVideo(string placement) { return false; }
		public void CacheInterstitial(string placement) { }
		public void CacheRewardedVideo(string placement) { }
		public bool IsInterstitialReady(string placement) { return false; }
		public bool IsRewardedVideoReady(string placement) { return false; }
	}
}
