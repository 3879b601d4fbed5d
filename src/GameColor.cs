using UnityEngine;

/// <summary>
/// Puts back the colours the scene had at start: the genie's and a vase's animations tint the
/// backdrop while they are shown.
/// </summary>
public class GameColor : Singleton<GameColor> {
	[SerializeField]
	private SpriteRenderer[] genieTinted = new SpriteRenderer[0];
	[SerializeField]
	private SpriteRenderer[] vaseTinted = new SpriteRenderer[0];

	private Color[] genieColors;
	private Color[] vaseColors;

	protected override void Awake() {
		base.Awake();
		genieColors = ColorsOf(genieTinted);
		vaseColors = ColorsOf(vaseTinted);
	}

	public void ExitGenie() { Restore(genieTinted, genieColors); }

	public void ExitVase() { Restore(vaseTinted, vaseColors); }

	private static Color[] ColorsOf(SpriteRenderer[] renderers) {
		Color[] colors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; ++i) {
			colors[i] = renderers[i].color;
		}
		return colors;
	}

	private static void Restore(SpriteRenderer[] renderers, Color[] colors) {
		for (int i = 0; i < renderers.Length; ++i) {
			renderers[i].color = colors[i];
		}
	}
}
