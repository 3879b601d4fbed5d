// Stand-in for UnityEngine.Random.
using System;

namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		/// <summary>
		/// The same seed gives different numbers than in Unity, because System.Random is not
		/// Unity's generator.
		/// </summary>
		public static void InitState(int seed) => rng = new System.Random(seed);

		public static float value => (float)rng.NextDouble();

		public static Vector3 onUnitSphere {
			get {
				float z = Range(-1f, 1f), phi = Range(0f, 2f * (float)Math.PI), r = (float)Math.Sqrt(1f - z * z);
				return new Vector3(r * (float)Math.Cos(phi), r * (float)Math.Sin(phi), z);
			}
		}

		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
	}
}
