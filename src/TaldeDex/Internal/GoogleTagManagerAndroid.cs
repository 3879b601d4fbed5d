/*
 * Passes container set-up, string lookup and variable pushes by name to one Java object created in
 * the constructor.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class GoogleTagManagerAndroid : IGoogleTagManager {
		AndroidJavaObject javaObj;
		public GoogleTagManagerAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaGoogleTagManager");
		}
		public void Login() {
			javaObj.Call("Login");
		}
		public void Init(string containerId) {
			javaObj.Call("Init", containerId);
		}
		public string GetString(string key) {
			return javaObj.Call<string>("GetString", key);
		}
		/// <summary>
		/// The C# argument type picks which Java overload runs: 3 sends an int, 3f a float.
		/// </summary>
		public void PushVariable(string key, string value) {
			javaObj.Call("PushVariable", key, value);
		}
		public void PushVariable(string key, int value) {
			javaObj.Call("PushVariable", key, value);
		}
		public void PushVariable(string key, float value) {
			javaObj.Call("PushVariable", key, value);
		}
	}
}
