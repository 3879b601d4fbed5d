/// <summary>
/// A GameState subclass with no members of its own, so it behaves as GameState does.
/// </summary>
public class VaseOpenedState : GameState {
}
