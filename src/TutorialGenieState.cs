/// <summary>
/// A GameState subclass that adds nothing, so every member behaves as GameState defines it.
/// </summary>
public class TutorialGenieState : GameState {
}
