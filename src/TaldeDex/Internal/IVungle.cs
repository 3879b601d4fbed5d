/*
 * Ad contract: init, plain and incentivized ad playback, and readiness per placement.
 */
namespace TaldeDex.Internal {
	public interface IVungle {
		void Init();
		bool PlayAd(string placement);
		bool PlayIncentivizedAd(string placement);
		bool IsAdReady(string placement);
		bool IsIncentivizedAdReady(string placement);
	}
}
