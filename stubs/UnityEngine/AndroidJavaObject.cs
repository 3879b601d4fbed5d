// Stand-in for UnityEngine.AndroidJavaObject, the device bridge: each call is written to the log and returns the default value.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			Write("new " + className, args);
		}

		public void Call(string methodName, params object[] args) => Write(className + "." + methodName, args);

		public ReturnType Call<ReturnType>(string methodName, params object[] args) {
			Write(className + "." + methodName, args);
			return default;
		}

		static void Write(string what, object[] args) => Debug.Log("AndroidJavaObject " + what + "(" + (args == null ? "" : string.Join(", ", args.Select(Format))) + ")");

		static string Format(object arg) => arg == null ? "null" : arg is Array a ? "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]"
			: Convert.ToString(arg, CultureInfo.InvariantCulture);
	}
}
