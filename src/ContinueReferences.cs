/*
 * Serializable set of three Transform references for the inspector to assign.
 */
using System;
using UnityEngine;

[Serializable]
public class ContinueReferences {
	public Transform fusionCameraReference;
	public Transform cameraReference;
	public Transform storageVaseReference;
}
