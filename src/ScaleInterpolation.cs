/*
 * Tweens a Transform's local scale with no delay: Begin reads the current scale as the start,
 * Apply lerps to the end by t, and a destroyed target counts as not alive.
 */
using UnityEngine;

public class ScaleInterpolation : Interpolation {
	private Transform target;
	private Vector3 from;
	private Vector3 to;

	public void Init(Transform target, Vector3 to, InterpolationFunction function, float duration) {
		this.target = target;
		this.to = to;
		Setup(function, duration, 0);
	}

	protected override bool IsTargetAlive() {
		return target != null;
	}

	protected override void Begin() {
		from = target.localScale;
	}

	protected override void Apply(float t) {
		target.localScale = Vector3.Lerp(from, to, t);
	}
}
