/*
 * Awake registers this as the instance and OnDestroy clears it only if still current; before any
 * Awake, Instance searches the scene.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) instance = FindObjectOfType<T>();
			return instance;
		}
	}

	protected virtual void Awake() {
		instance = this as T;
	}

	protected virtual void OnDestroy() {
		if (ReferenceEquals(instance, this)) instance = null;
	}
}
