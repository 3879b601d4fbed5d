/*
 * Easing curves: at t=0.5, Linear gives 0.5, EaseOutQuad 0.75, EaseOutExpo about 0.97.
 */
using UnityEngine;

public static class InterpolationFunctions {
	public static float Linear(float t) {
		return t;
	}

	public static float EaseOutQuad(float t) {
		return t * (2 - t);
	}

	public static float EaseOutExpo(float t) {
		return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
	}
}
