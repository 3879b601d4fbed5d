/*
 * Tweens a SpriteRenderer's color: Init stores the target and end color, Begin reads the current
 * color as the start, Apply lerps by t, and a destroyed renderer counts as not alive.
 */
using UnityEngine;

public class ColorInterpolation : Interpolation {
	private SpriteRenderer target;
	private Color from;
	private Color to;

	public void Init(SpriteRenderer target, Color to, InterpolationFunction function, float duration, float delay) {
		this.target = target;
		this.to = to;
		Setup(function, duration, delay);
	}

	protected override bool IsTargetAlive() {
		return target != null;
	}

	protected override void Begin() {
		from = target.color;
	}

	protected override void Apply(float t) {
		target.color = Color.Lerp(from, to, t);
	}
}
