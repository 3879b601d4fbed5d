// Stand-in for UnityEngine.Mathf.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;

		// Math.Round rounds halves to even, as Unity does.
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static int Max(int a, int b) => Math.Max(a, b);
		/// <summary>
		/// Any NaN argument gives NaN here; Unity's gives b unless a &gt; b, so Max(NaN, 1f) is 1.
		/// </summary>
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public const float PI = (float)Math.PI;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Abs(float f) => Math.Abs(f);
	}
}
