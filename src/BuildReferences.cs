/*
 * Serializable pair of GameObject references, so the Unity inspector can assign them.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildReferences {
	public GameObject towerBuildFx;
	public GameObject context;
}
