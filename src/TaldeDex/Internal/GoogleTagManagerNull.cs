/*
 * IGoogleTagManager that does nothing; GetString returns null for every key, so callers must
 * handle a missing value.
 */
namespace TaldeDex.Internal {
	internal class GoogleTagManagerNull : IGoogleTagManager {
		public void Login() { }
		public void Init(string containerId) { }
		public string GetString(string key) { return null; }
		public void PushVariable(string key, string value) { }
		public void PushVariable(string key, int value) { }
		public void PushVariable(string key, float value) { }
	}
}
