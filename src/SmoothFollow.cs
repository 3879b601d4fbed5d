using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	private Transform target;

	public void SetTarget(Transform target) {
		this.target = target;
	}
}
