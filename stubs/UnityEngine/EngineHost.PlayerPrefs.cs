// Host hook of the Unity stand-in (not Unity API): where PlayerPrefs keeps its file.
namespace UnityEngine {
	public static partial class EngineHost {
		// The next PlayerPrefs use reads this file; nothing is carried over from the previous one.
		public static void SetPlayerPrefsFile(string path) {
			PlayerPrefs.path = path;
			PlayerPrefs.prefs = null;
		}
	}
}
