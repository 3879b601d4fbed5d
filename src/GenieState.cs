/// <summary>
/// Game state with no members, so IsPlaying keeps the base answer of false.
/// </summary>
public class GenieState : GameState {
}
