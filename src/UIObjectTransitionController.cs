using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A part of a screen that moves in when its screen enters and out when it exits, over duration seconds
/// of unscaled time. OnEnter is raised on the next frame, once the screen's scripts have started.
/// </summary>
public class UIObjectTransitionController : MonoBehaviour {
	public event Action<Vector2> OnEnter;
	public event Action<Vector2> OnExit;

	public float duration = 0.25f;

	public void Enter(Vector2 transitionDir) {
		StartCoroutine(RaiseEnter(transitionDir));
	}

	public void Exit(Vector2 transitionDir) {
		StopAllCoroutines();
		if (OnExit != null) OnExit(transitionDir);
	}

	IEnumerator RaiseEnter(Vector2 transitionDir) {
		yield return null;
		if (OnEnter != null) OnEnter(transitionDir);
	}
}
