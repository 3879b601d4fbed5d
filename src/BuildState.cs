/// <summary>
/// Game state that counts as playing, with two static flags shared game-wide.
/// </summary>
public class BuildState : GameState {
	public static bool lastBuildLvlCompleted;
	public static bool dropVase;

	public override bool IsPlaying() {
		return true;
	}
}
