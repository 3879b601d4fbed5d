/*
 * Lazily builds one persistent GameObject whose Runner steps every created interpolation each
 * frame with unscaled delta time, so tweens run even at time scale zero, and drops those whose
 * Step returns false.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InterpolationController {
	private static Runner runner;

	public static T CreateInterpolation<T>() where T : Interpolation, new() {
		if (runner == null) {
			GameObject go = new GameObject("InterpolationController");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		T interpolation = new T();
		runner.interpolations.Add(interpolation);
		return interpolation;
	}

	private class Runner : MonoBehaviour {
		public readonly List<Interpolation> interpolations = new List<Interpolation>();

		private void Update() {
			interpolations.RemoveAll(interpolation => !interpolation.Step(Time.unscaledDeltaTime));
		}
	}
}
