/// <summary>
/// A CameraZoom that carries no data, unlike the curve variant's duration and curve.
/// </summary>
public class CameraInstantZoom : CameraZoom {
}
