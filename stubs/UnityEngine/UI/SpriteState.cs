// Stand-in for Unity UI's UnityEngine.UI.SpriteState: the sprites a Selectable swaps to.
namespace UnityEngine.UI {
	public struct SpriteState {
		public Sprite highlightedSprite { get; set; }
	}
}
