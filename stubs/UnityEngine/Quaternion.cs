// Stand-in for UnityEngine.Quaternion (only the identity rotation is used).
namespace UnityEngine {
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public static Quaternion identity => new Quaternion { w = 1f };
	}
}
