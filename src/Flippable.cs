using UnityEngine;

/// <summary>
/// Art that faces one way or the other by the sign of its horizontal scale.
/// </summary>
public class Flippable : MonoBehaviour {
	public enum FlipDirection { Right, Left }

	public void SetDirection(FlipDirection direction) {
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (direction == FlipDirection.Right ? 1 : -1);
		transform.localScale = scale;
	}
}
