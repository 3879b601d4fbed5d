using System.IO;
using System.Reflection;
using Facebook.Unity;
using TaldeDex;
using UnityEngine;
using Xunit;

// The engine, PlayerPrefs and the SDK's services are process-wide, as in a running game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	/// <summary>A fresh start for a test: empty scene, new PlayerPrefs file, no services built yet.</summary>
	static class World {
		public static string Fresh(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
			EngineHost.Reset();
			EngineHost.SetPlatform(platform);
			FBTestHooks.Reset();
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
			EngineHost.SetPlayerPrefsFile(prefs);
			Restart();
			return prefs;
		}

		/// <summary>Forgets the built services, as a restart of the game does; PlayerPrefs stay.</summary>
		public static void Restart() {
			typeof(Services).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}
