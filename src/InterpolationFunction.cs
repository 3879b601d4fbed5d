/// <summary>
/// Easing curve mapping progress t to an eased value for interpolations.
/// </summary>
public delegate float InterpolationFunction(float t);
