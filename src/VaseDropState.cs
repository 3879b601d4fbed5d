/// <summary>
/// A GameState that overrides only IsPlaying, which always returns true.
/// </summary>
public class VaseDropState : GameState {
	public override bool IsPlaying() {
		return true;
	}
}
