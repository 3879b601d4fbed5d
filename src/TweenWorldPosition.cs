using UnityEngine;

public class TweenWorldPosition : Tween {
	public Vector3 from;
	public Vector3 to;
}
