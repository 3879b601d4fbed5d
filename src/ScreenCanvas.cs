using System;
using UnityEngine;

public class ScreenCanvas : MonoBehaviour {
	public ScreenCanvas prefab;

	public static ScreenCanvas GetCurrentScreenCanvasPrefab() { throw new NotImplementedException("[screens]"); }

	public static ScreenCanvas GetNextScreenCanvas() { throw new NotImplementedException("[screens]"); }

	public static void AddScreen(ScreenCanvas screenPrefab) { throw new NotImplementedException("[screens]"); }

	public static void RemoveScreen() { throw new NotImplementedException("[screens]"); }

	public static bool InTransition() { throw new NotImplementedException("[screens]"); }

	protected virtual void OnEnter(Vector2 transitionDir) { }

	protected virtual void OnHide(bool toExit) { }

	protected virtual void OnExit(Vector2 transitionDir) { }

	protected virtual void Update() { }

	protected virtual void OnGoingBack() { RemoveScreen(); }
}
