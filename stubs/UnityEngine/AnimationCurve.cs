// Stand-in for UnityEngine.AnimationCurve: cubic Hermite between keys, clamped outside them.
using System;

namespace UnityEngine {
	public class AnimationCurve {
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
			Array.Sort(this.keys, (k1, k2) => k1.time.CompareTo(k2.time));
		}

		public float Evaluate(float time) {
			int n = keys.Length;
			if (n == 0) return 0f;
			// This stub has no wrap modes and always clamps outside the keys, whereas Unity
			// follows preWrapMode and postWrapMode.
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[n - 1].time) return keys[n - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			// An infinite tangent makes a step, as in Unity.
			if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
				+ (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
