// Stand-in for UnityEngine.Application; the platform is the one EngineHost.SetPlatform sets.
using System.IO;

namespace UnityEngine {
	public static class Application {
		internal static RuntimePlatform platformValue = RuntimePlatform.LinuxPlayer;

		public static RuntimePlatform platform => platformValue;
		public static bool isMobilePlatform => platformValue == RuntimePlatform.Android || platformValue == RuntimePlatform.IPhonePlayer;
		/// <summary>
		/// The identifier is fixed here; Unity gives the build's bundle identifier.
		/// </summary>
		public static string identifier => "com.studio.game";
		public static string temporaryCachePath => Path.TrimEndingDirectorySeparator(Path.GetTempPath());

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
	}
}
