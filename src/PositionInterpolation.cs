using System;
using UnityEngine;

public class PositionInterpolation : Interpolation {
	public void Init(Transform target, Vector3 to, InterpolationFunction function, float duration) {
		throw new NotImplementedException("[core]");
	}

	public void Init(Transform target, Vector3 from, Vector3 to, InterpolationFunction function, float duration) {
		throw new NotImplementedException("[core]");
	}
}
