// Stand-in for Unity's UnityEngine.Time and Input: both follow EngineHost.Frame and EngineHost.PressKey.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		internal static double clock, unscaledClock;
		internal static int frameCount;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Any value is kept here, while Unity refuses a scale outside 0 to 100.
		/// </summary>
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime => (float)unscaledClock;
	}

	public static class Input {
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}
}
