/*
 * Implements the ad interface without any native calls: each method only logs its name and
 * placement, and each bool method returns true, so callers see every ad as ready and as shown.
 */
namespace TaldeDex.Internal {
	internal class AdColonyDummy : IAdColony {
		public AdColonyDummy() { }
		public void Init() { Log.d("TaldeDex.AdColonyDummy::Init())"); }

		public bool ShowVideoAd(string placement) {
			Log.d("TaldeDex.AdColonyDummy::ShowVideoAd({0})", placement);
            return true;
        }

		public bool ShowV4VCAd(string placement) {
			Log.d("TaldeDex.AdColonyDummy::ShowV4VCAd({0})", placement);
            return true;
        }

		public bool IsVideoAdRead(string placement) {
			Log.d("TaldeDex.AdColonyDummy::IsVideoAdRead({0})", placement);
			return true;
		}
		public bool IsV4VCAdReady(string placement) {
			Log.d("TaldeDex.AdColonyDummy::IsV4VCAdReady({0})", placement);
			return true;
		}
	}
}
