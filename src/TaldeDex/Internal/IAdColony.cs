/*
 * Ad contract: init, show and readiness checks for two ad kinds.
 */
namespace TaldeDex.Internal {
	public interface IAdColony {
		void Init();
		bool ShowVideoAd(string placement);
		bool ShowV4VCAd(string placement);
		bool IsVideoAdRead(string placement);
		bool IsV4VCAdReady(string placement);
	}
}
