// Stand-in for UnityEngine.Resources: loads a TextAsset from the Resources/ folder beside the running assembly.
using System;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		// The name has no extension, as in Unity; null when there is no such file.
		public static T Load<T>(string name) where T : Object {
			if (typeof(T) != typeof(TextAsset)) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(name) ?? "");
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(name) + ".*");
			return files.Length == 0 ? null : new TextAsset(File.ReadAllText(files[0])) as T;
		}
	}
}
