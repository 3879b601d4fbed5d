// Stand-in for Fabric's Fabric.Crashlytics.Crashlytics: log lines are kept in memory (the last 1000).
using System.Collections.Generic;

namespace Fabric.Crashlytics {
	public class Crashlytics {
		static List<string> lines = new List<string>();

		public static IReadOnlyList<string> Lines {
			get { lock (lines) return lines.ToArray(); }
		}

		public static void Log(string message) {
			lock (lines) {
				if (lines.Count == 1000) lines.RemoveAt(0);
				lines.Add(message);
			}
		}

		public static void SetUserEmail(string email) {
		}
	}
}
