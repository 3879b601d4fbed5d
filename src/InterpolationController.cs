using System;

public static class InterpolationController {
	public static T CreateInterpolation<T>() where T : Interpolation {
		throw new NotImplementedException("[core]");
	}
}
