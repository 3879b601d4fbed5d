using System;
using UnityEngine;

/// <summary>
/// Plays over its duration in unscaled time, so it also runs while the game is paused, then calls
/// its finish action.
/// </summary>
public class Tween : MonoBehaviour {
	public float duration = 1f;

	protected Action finishAction;

	private float time;
	private bool playing;

	public void Play() {
		time = 0;
		playing = true;
	}

	public void SetFinishActionFinish(Action action) {
		finishAction = action;
	}

	private void Update() {
		if (!playing) return;
		time += Time.unscaledDeltaTime;
		float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
		Apply(t);
		if (t >= 1) {
			playing = false;
			if (finishAction != null) finishAction();
		}
	}

	protected virtual void Apply(float t) {
	}
}
