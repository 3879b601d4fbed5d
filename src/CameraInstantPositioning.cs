/// <summary>
/// A CameraPositioning that carries no data, unlike the curve variant's duration and curve.
/// </summary>
public class CameraInstantPositioning : CameraPositioning {
}
