using System;
using UnityEngine;

public class ScaleInterpolation : Interpolation {
	public void Init(Transform target, Vector3 to, InterpolationFunction function, float duration) {
		throw new NotImplementedException("[core]");
	}
}
