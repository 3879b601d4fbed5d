/*
 * Serializable pair of a prefab and a Transform, assigned in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class GenieReferences {
	public GameObject storageVasePrefab;
	public Transform storageVaseReference;
}
