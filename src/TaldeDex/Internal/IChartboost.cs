/*
 * Ad contract for interstitials and rewarded videos: Init, then caching, showing and readiness per
 * placement string, with shows returning a bool.
 */
namespace TaldeDex.Internal {
	public interface IChartboost {
		void Init();
		bool ShowInterstitial(string placement);
		bool ShowRewardedVideo(string placement);
		void CacheInterstitial(string placement);
		void CacheRewardedVideo(string placement);
		bool IsInterstitialReady(string placement);
		bool IsRewardedVideoReady(string placement);
	}
}
