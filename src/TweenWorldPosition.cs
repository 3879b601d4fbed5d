/*
 * Sets the world position on each Apply by Vector3.Lerp from from to to, with t clamped to 0..1.
 */
using UnityEngine;

public class TweenWorldPosition : Tween {
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float t) {
		transform.position = Vector3.Lerp(from, to, t);
	}
}
