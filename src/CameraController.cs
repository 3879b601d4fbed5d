using System;
using UnityEngine;

public class CameraController : Singleton<CameraController> {
	public void SetPosition(Vector3 position, CameraPositioning positioning) {
		throw new NotImplementedException("[core]");
	}

	public void SetZoom(float zoom, CameraZoom zoomMode) {
		throw new NotImplementedException("[core]");
	}

	public void SetOverlayColor(Color color) {
		throw new NotImplementedException("[core]");
	}
}
