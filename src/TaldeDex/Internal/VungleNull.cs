/*
 * Implements IVungle as a no-op: Init does nothing, and every ready check or play call returns
 * false for any placement.
 */
namespace TaldeDex.Internal {
	internal class VungleNull : IVungle {
		public void Init() { }
		public bool PlayAd(string placement) { return false; }
		public bool PlayIncentivizedAd(string placement) { return false; }
		public bool IsAdReady(string placement) { return false; }
		public bool IsIncentivizedAdReady(string placement) { return false; }
	}
}
