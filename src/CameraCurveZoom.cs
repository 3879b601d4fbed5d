/*
 * Immutable zoom choice holding a duration and an AnimationCurve, set once by the constructor.
 */
using UnityEngine;

public class CameraCurveZoom : CameraZoom {
	public readonly float duration;
	public readonly AnimationCurve curve;

	public CameraCurveZoom(float duration, AnimationCurve curve) {
		this.duration = duration;
		this.curve = curve;
	}
}
