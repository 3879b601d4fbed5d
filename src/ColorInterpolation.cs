using System;
using UnityEngine;

public class ColorInterpolation : Interpolation {
	public void Init(SpriteRenderer target, Color to, InterpolationFunction function, float duration, float delay) {
		throw new NotImplementedException("[core]");
	}
}
