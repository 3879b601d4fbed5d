/// <summary>
/// Empty abstract base, letting instant and curve zoom be passed as one type.
/// </summary>
public abstract class CameraZoom {
}
