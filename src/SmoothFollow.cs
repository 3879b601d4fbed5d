using UnityEngine;

/// <summary>
/// Eases toward its target every frame, covering the given share of the distance per second.
/// </summary>
public class SmoothFollow : MonoBehaviour {
	[SerializeField] private float speed = 8;

	private Transform target;

	public void SetTarget(Transform target) {
		this.target = target;
	}

	private void Update() {
		if (target == null)
			return;
		transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.unscaledDeltaTime);
	}
}
