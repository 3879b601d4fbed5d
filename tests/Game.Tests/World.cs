using System;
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

		// Serialized fields are set by name, as a scene sets them.
		public static void Set(object target, string field, object value) {
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				var f = t.GetField(field, FIELDS);
				if (f != null) {
					f.SetValue(target, value);
					return;
				}
			}
			throw new ArgumentException(field);
		}

		public static object Get(object target, string field) {
			for (var t = target.GetType(); ; t = t.BaseType) {
				var f = t.GetField(field, FIELDS);
				if (f != null) return f.GetValue(target);
			}
		}

		public static void Frames(int count, float seconds = 0.1f) {
			for (int i = 0; i < count; i++) EngineHost.Frame(seconds);
		}

		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Forgets the built services, as a restart of the game does; PlayerPrefs stay.</summary>
		public static void Restart() {
			typeof(Services).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}
