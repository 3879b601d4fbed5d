using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the objects given back with Destroy: an instance comes back for the same prefab, else the
/// prefab is cloned. Each IPoolable gets PoolAwake at once and PoolStart before the object's next
/// frame, as Awake and Start, so the caller can place it first.
/// </summary>
public static class Pool {
	private static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();

	public static GameObject Instantiate(GameObject prefab) {
		Stack<GameObject> stack;
		if (!free.TryGetValue(prefab, out stack)) free[prefab] = stack = new Stack<GameObject>();
		// Given back objects that a scene load destroyed meanwhile are skipped.
		while (stack.Count > 0 && stack.Peek() == null) stack.Pop();

		GameObject go;
		bool firstTime = stack.Count == 0;
		if (firstTime) {
			go = Object.Instantiate(prefab);
			go.AddComponent<PooledObject>().prefab = prefab;
		} else {
			go = stack.Pop();
		}
		go.SetActive(true);
		foreach (IPoolable poolable in go.GetComponents<IPoolable>()) poolable.PoolAwake(firstTime);
		go.GetComponent<PooledObject>().StartNextFrame(firstTime);
		return go;
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject go = Instantiate(prefab);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	public static void Destroy(GameObject go) {
		PooledObject pooled = go.GetComponent<PooledObject>();
		if (pooled == null) {
			Object.Destroy(go);
			return;
		}
		foreach (IPoolable poolable in go.GetComponents<IPoolable>()) poolable.PoolOnDestroy();
		go.SetActive(false);
		free[pooled.prefab].Push(go);
	}

	/// <summary>
	/// Marks an object that came from the pool and runs its PoolStart before its next frame.
	/// </summary>
	private class PooledObject : MonoBehaviour {
		public GameObject prefab;

		private bool starting;
		private bool firstTime;

		public void StartNextFrame(bool firstTime) {
			this.firstTime = firstTime;
			starting = true;
		}

		private void Update() {
			if (!starting) return;
			starting = false;
			foreach (IPoolable poolable in GetComponents<IPoolable>()) poolable.PoolStart(firstTime);
		}
	}
}
