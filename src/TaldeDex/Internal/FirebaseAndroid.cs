/*
 * Passes events and custom dimensions by name to one Java object created in the constructor.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	internal class FirebaseAndroid : IFirebase {
		AndroidJavaObject javaObj;

		public FirebaseAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaFirebase");
		}

		/// <summary>
		/// dicc goes across as a Java string array, unchanged.
		/// </summary>
		public void SendEvent(string kind, string[] dicc) {
			javaObj.Call("SendEvent", kind, dicc);
		}

		public void SetCustomDimension(string dimension, string value) {
			javaObj.Call("SetCustomDimension", dimension, value);
		}
	}
}
