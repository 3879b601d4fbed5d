/// <summary>
/// Marker game state with no members; IsPlaying stays false from the base.
/// </summary>
public class GameOverState : GameState {
}
