public class DialogScreen : SimpleScreenCanvas {
	public enum ExitState { Positive, Negative }
}
