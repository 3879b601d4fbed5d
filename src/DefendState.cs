/// <summary>
/// Game state whose IsPlaying is overridden to report true.
/// </summary>
public class DefendState : GameState {
	public override bool IsPlaying() {
		return true;
	}
}
