/// <summary>
/// Base for game states; IsPlaying answers false unless a subclass overrides it.
/// </summary>
public abstract class GameState {
	public virtual bool IsPlaying() {
		return false;
	}
}
