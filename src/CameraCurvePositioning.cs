/*
 * Immutable camera positioning choice carrying a duration and an AnimationCurve, both fixed at
 * construction.
 */
using UnityEngine;

public class CameraCurvePositioning : CameraPositioning {
	public readonly float duration;
	public readonly AnimationCurve curve;

	public CameraCurvePositioning(float duration, AnimationCurve curve) {
		this.duration = duration;
		this.curve = curve;
	}
}
