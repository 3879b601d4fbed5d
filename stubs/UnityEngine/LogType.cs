// Stand-in for UnityEngine.LogType.
namespace UnityEngine {
	public enum LogType {
		Error = 0,
		Warning = 2,
		Log = 3
	}
}
