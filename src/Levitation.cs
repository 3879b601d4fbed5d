using UnityEngine;

/// <summary>
/// Bobs up and down around where it started.
/// </summary>
public class Levitation : MonoBehaviour {
	[SerializeField] private float amplitude = 0.1f;
	[SerializeField] private float frequency = 1;

	private Vector3 origin;
	private float timer;

	private void Start() {
		origin = transform.localPosition;
	}

	private void Update() {
		timer += Time.unscaledDeltaTime;
		transform.localPosition = origin + new Vector3(0, amplitude * Mathf.Sin(timer * frequency * 2 * Mathf.PI), 0);
	}
}
