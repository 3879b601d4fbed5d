using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenCanvas : MonoBehaviour {
	public ScreenCanvas prefab;

	private static readonly List<ScreenCanvas> screens = new List<ScreenCanvas>();

	public static ScreenCanvas GetCurrentScreenCanvasPrefab() { throw new NotImplementedException("[screens]"); }

	public static ScreenCanvas GetNextScreenCanvas() { throw new NotImplementedException("[screens]"); }

	// The plain stack GameManager.Pause needs; the transitions are [screens]'.
	public static void AddScreen(ScreenCanvas screenPrefab) {
		ScreenCanvas screen = Instantiate(screenPrefab);
		screen.prefab = screenPrefab;
		screens.Add(screen);
		GameEventDispatcher.EndEnterScreenCanvas(screen);
	}

	public static void RemoveScreen() {
		ScreenCanvas screen = screens[screens.Count - 1];
		screens.RemoveAt(screens.Count - 1);
		Destroy(screen.gameObject);
	}

	public static bool InTransition() { throw new NotImplementedException("[screens]"); }

	protected virtual void OnEnter(Vector2 transitionDir) { }

	protected virtual void OnHide(bool toExit) { }

	protected virtual void OnExit(Vector2 transitionDir) { }

	protected virtual void Update() { }

	protected virtual void OnGoingBack() { RemoveScreen(); }
}
