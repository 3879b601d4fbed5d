// Stand-in for UnityEngine.Keyframe, a key of an AnimationCurve.
namespace UnityEngine {
	public struct Keyframe {
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}
	}
}
