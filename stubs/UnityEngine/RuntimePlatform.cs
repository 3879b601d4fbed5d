// Stand-in for UnityEngine.RuntimePlatform.
namespace UnityEngine {
	public enum RuntimePlatform {
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		tvOS = 31
	}
}
