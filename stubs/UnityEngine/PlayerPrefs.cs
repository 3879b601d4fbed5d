// Stand-in for UnityEngine.PlayerPrefs: kept in memory, written to a JSON file on Save() and read back at first use.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		// Set through EngineHost.SetPlayerPrefsFile.
		internal static string path = "playerprefs.json";
		internal static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object>();
					if (File.Exists(path)) {
						foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
							prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static string GetString(string key) => Prefs.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();
		/// <summary>
		/// Nothing else writes the file, so unsaved changes are lost when the process ends; Unity
		/// also saves PlayerPrefs by itself when the application quits.
		/// </summary>
		public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Prefs));
	}
}
