using System;
using UnityEngine;

public static class Pool {
	public static GameObject Instantiate(GameObject prefab) {
		throw new NotImplementedException("[core]");
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		throw new NotImplementedException("[core]");
	}

	public static void Destroy(GameObject go) {
		throw new NotImplementedException("[core]");
	}
}
