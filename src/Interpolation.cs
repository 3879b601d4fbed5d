using UnityEngine;

/// <summary>
/// Brings a target to a value over a duration in unscaled time, after a delay, along an easing
/// function. InterpolationController steps it every frame until it is done.
/// </summary>
public abstract class Interpolation {
	private InterpolationFunction function;
	private float duration;
	private float delay;
	private float time;
	private bool started;

	protected void Setup(InterpolationFunction function, float duration, float delay) {
		this.function = function;
		this.duration = duration;
		this.delay = delay;
	}

	/// <summary>
	/// Advances by the frame's time; false once done or once the target is destroyed.
	/// </summary>
	public bool Step(float deltaTime) {
		if (function == null || !IsTargetAlive()) return false;
		time += deltaTime;
		if (time < delay) return true;
		if (!started) {
			started = true;
			Begin();
		}
		float t = duration > 0 ? Mathf.Clamp01((time - delay) / duration) : 1;
		Apply(function(t));
		return t < 1;
	}

	protected abstract bool IsTargetAlive();

	/// <summary>
	/// Takes the starting value once the delay is over.
	/// </summary>
	protected abstract void Begin();

	protected abstract void Apply(float t);
}
