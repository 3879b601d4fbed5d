/// <summary>
/// Empty abstract base, letting instant and curve positioning be passed as one type.
/// </summary>
public abstract class CameraPositioning {
}
