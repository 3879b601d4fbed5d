/// <summary>
/// Game state with no members, keeping the base IsPlaying answer of false.
/// </summary>
public class ContinueState : GameState {
}
