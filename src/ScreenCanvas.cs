using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the UI. The screens are a stack of instances made from prefabs: the top one is shown and
/// the ones below are hidden until it goes. A change lasts as long as the longest transition of the
/// UIObjectTransitionControllers on the screen that enters or exits, in unscaled time; a screen without
/// them changes at once.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class ScreenCanvas : MonoBehaviour {
	// The direction the screens move: forward when one is added, back when one is removed.
	static readonly Vector2 FORWARD = Vector2.left;
	static readonly Vector2 BACKWARD = Vector2.right;

	public ScreenCanvas prefab;

	private static readonly List<ScreenCanvas> screens = new List<ScreenCanvas>();
	// The screens whose change is running.
	private static readonly List<ScreenCanvas> changing = new List<ScreenCanvas>();
	private static ScreenCanvas nextScreen;

	public static ScreenCanvas GetCurrentScreenCanvasPrefab() {
		ScreenCanvas top = Top();
		return top != null ? top.prefab : null;
	}

	/// <summary>
	/// The screen coming while a change is running, else null.
	/// </summary>
	public static ScreenCanvas GetNextScreenCanvas() {
		return InTransition() ? nextScreen : null;
	}

	public static bool InTransition() {
		changing.RemoveAll(s => s == null);
		return changing.Count > 0;
	}

	public static T AddScreen<T>(T screenPrefab) where T : ScreenCanvas {
		ScreenCanvas below = Top();
		T screen = Instantiate(screenPrefab);
		screen.prefab = screenPrefab;
		// A prefab kept inactive, so that it never runs, gives an inactive clone.
		screen.gameObject.SetActive(true);
		screens.Add(screen);
		if (below != null) {
			below.OnHide(false);
		}
		screen.OnEnter(FORWARD);
		screen.StartTransition(screen, null);
		return screen;
	}

	public static void RemoveScreen() {
		ScreenCanvas screen = Top();
		screens.Remove(screen);
		screen.OnHide(true);
		screen.OnExit(BACKWARD);
		ScreenCanvas below = Top();
		if (below != null) {
			below.OnShow();
		}
		screen.StartTransition(below, screen);
	}

	/// <summary>
	/// Runs the top screen's back action.
	/// </summary>
	public static void GoBack() {
		ScreenCanvas top = Top();
		if (top != null) {
			top.OnGoingBack();
		}
	}

	// Screens that a scene load destroyed are dropped.
	static ScreenCanvas Top() {
		screens.RemoveAll(s => s == null);
		return screens.Count > 0 ? screens[screens.Count - 1] : null;
	}

	void StartTransition(ScreenCanvas coming, ScreenCanvas going) {
		float duration = 0f;
		foreach (UIObjectTransitionController controller in GetComponentsInChildren<UIObjectTransitionController>(true)) {
			duration = Mathf.Max(duration, controller.duration);
		}
		if (duration <= 0f) {
			EndTransition(coming, going);
			return;
		}
		nextScreen = coming;
		changing.Add(this);
		StartCoroutine(Transition(duration, coming, going));
	}

	IEnumerator Transition(float duration, ScreenCanvas coming, ScreenCanvas going) {
		yield return new WaitForSecondsRealtime(duration);
		changing.Remove(this);
		if (nextScreen == coming) {
			nextScreen = null;
		}
		EndTransition(coming, going);
	}

	static void EndTransition(ScreenCanvas coming, ScreenCanvas going) {
		if (going != null) {
			Destroy(going.gameObject);
		}
		if (coming != null) {
			GameEventDispatcher.EndEnterScreenCanvas(coming);
		}
	}

	protected virtual void OnEnter(Vector2 transitionDir) {
		foreach (UIObjectTransitionController controller in GetComponentsInChildren<UIObjectTransitionController>(true)) {
			controller.Enter(transitionDir);
		}
	}

	/// <summary>
	/// Hidden under a new screen, or on its way out (toExit).
	/// </summary>
	protected virtual void OnHide(bool toExit) {
		if (!toExit) {
			GetComponent<Canvas>().enabled = false;
		}
	}

	/// <summary>
	/// Back on top once the screen above it went.
	/// </summary>
	protected virtual void OnShow() {
		GetComponent<Canvas>().enabled = true;
	}

	protected virtual void OnExit(Vector2 transitionDir) {
		foreach (UIObjectTransitionController controller in GetComponentsInChildren<UIObjectTransitionController>(true)) {
			controller.Exit(transitionDir);
		}
	}

	protected virtual void Update() { }

	protected virtual void OnGoingBack() { }
}
