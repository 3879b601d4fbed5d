/*
 * Tweens a Transform's world position to an end point with no delay, starting from a given point
 * or, without one, from the position read in Begin.
 */
using UnityEngine;

public class PositionInterpolation : Interpolation {
	private Transform target;
	private Vector3? givenFrom;
	private Vector3 from;
	private Vector3 to;

	public void Init(Transform target, Vector3 to, InterpolationFunction function, float duration) {
		this.target = target;
		this.to = to;
		Setup(function, duration, 0);
	}

	public void Init(Transform target, Vector3 from, Vector3 to, InterpolationFunction function, float duration) {
		// Stored first; the shorter Init never touches givenFrom.
		givenFrom = from;
		Init(target, to, function, duration);
	}

	protected override bool IsTargetAlive() {
		return target != null;
	}

	protected override void Begin() {
		from = givenFrom ?? target.position;
	}

	protected override void Apply(float t) {
		target.position = Vector3.Lerp(from, to, t);
	}
}
