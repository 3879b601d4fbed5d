/*
 * Passes memory-info and exit-dialog calls by name to one Java object created in the constructor;
 * GetMemoryInfo returns the Java string unchanged.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	public class HardwareAndroid : IHardware {
		AndroidJavaObject javaObj;
		public HardwareAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaHardware");
		}
		public string GetMemoryInfo() {
			return javaObj.Call<string>("GetMemoryInfo");
		}

		public void EnableExitSystemDialog(bool enable) {
			javaObj.Call("EnableExitSystemDialog", enable);
		}
	}
}
