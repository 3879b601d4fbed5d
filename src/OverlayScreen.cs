using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A dimmed overlay over the game, shown while it holds objects: each added object is drawn above it
/// until it is destroyed or given back. Tapping the overlay calls OnClick.
/// </summary>
public class OverlayScreen : Singleton<OverlayScreen>, IPointerDownHandler {
	// Added objects are drawn this many orders above where they were.
	const int ORDER_OFFSET = 1000;

	public Action OnClick;

	[SerializeField]
	GameObject overlay;

	readonly List<GameObject> objects = new List<GameObject>();

	void Update() {
		// Destroyed objects, and those given back to the pool, leave on their own.
		objects.RemoveAll(go => go == null);
		foreach (GameObject go in objects.FindAll(go => !go.activeSelf)) {
			PrematureRemove(go);
		}
		overlay.SetActive(objects.Count > 0);
	}

	public void Add(GameObject go) {
		objects.Add(go);
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true)) {
			r.sortingOrder += ORDER_OFFSET;
		}
		overlay.SetActive(true);
	}

	/// <summary>
	/// Gives the object back to the game before its end.
	/// </summary>
	public void PrematureRemove(GameObject go) {
		if (!objects.Remove(go)) {
			return;
		}
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true)) {
			r.sortingOrder -= ORDER_OFFSET;
		}
		overlay.SetActive(objects.Count > 0);
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (OnClick != null) {
			OnClick();
		}
	}
}
