// Stand-in for UnityEngine.Debug: writes each message to standard output with its level.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context is ignored here; Unity highlights that object when the message is picked.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);

		static void Write(LogType type, object message) => Console.WriteLine("[" + type + "] " + message);
	}
}
