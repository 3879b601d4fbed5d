using System.Collections;
using UnityEngine;

/// <summary>
/// Moves and zooms the main camera, at once or along a curve in unscaled time, and colors the
/// full-screen overlay. A zoom is how much the camera's starting size is narrowed; 0 is no zoom.
/// </summary>
public class CameraController : Singleton<CameraController> {
	[SerializeField] private SpriteRenderer overlay;

	private Camera cam;
	private float baseSize;
	private Coroutine moving;
	private Coroutine zooming;

	protected override void Awake() {
		base.Awake();
		cam = Camera.main;
		baseSize = cam.orthographicSize;
	}

	public void SetPosition(Vector3 position, CameraPositioning positioning) {
		StopCoroutine(moving);
		CameraCurvePositioning curve = positioning as CameraCurvePositioning;
		if (curve == null) {
			cam.transform.position = position;
		} else {
			moving = StartCoroutine(Move(position, curve));
		}
	}

	public void SetZoom(float zoom, CameraZoom zoomMode) {
		StopCoroutine(zooming);
		CameraCurveZoom curve = zoomMode as CameraCurveZoom;
		if (curve == null) {
			cam.orthographicSize = baseSize - zoom;
		} else {
			zooming = StartCoroutine(Zoom(zoom, curve));
		}
	}

	public void SetOverlayColor(Color color) {
		overlay.color = color;
	}

	private IEnumerator Move(Vector3 to, CameraCurvePositioning positioning) {
		Vector3 from = cam.transform.position;
		for (float time = 0; time < positioning.duration; time += Time.unscaledDeltaTime) {
			cam.transform.position = Vector3.Lerp(from, to, positioning.curve.Evaluate(time / positioning.duration));
			yield return null;
		}
		cam.transform.position = to;
	}

	private IEnumerator Zoom(float to, CameraCurveZoom zoomMode) {
		float from = baseSize - cam.orthographicSize;
		for (float time = 0; time < zoomMode.duration; time += Time.unscaledDeltaTime) {
			cam.orthographicSize = baseSize - Mathf.Lerp(from, to, zoomMode.curve.Evaluate(time / zoomMode.duration));
			yield return null;
		}
		cam.orthographicSize = baseSize - to;
	}
}
