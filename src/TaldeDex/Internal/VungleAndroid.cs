/*
 * Passes ad calls by name to one Java object created in the constructor; play and readiness
 * methods return the Java method's bool unchanged, and Init returns nothing.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	internal class VungleAndroid : IVungle {
		AndroidJavaObject javaObj;

		public VungleAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaVungle");
		}

		public void Init() {
			javaObj.Call("Init");
		}

		public bool PlayAd(string placement) {
			return javaObj.Call<bool>("PlayAd", placement);
		}

		public bool PlayIncentivizedAd(string placement) {
			return javaObj.Call<bool>("PlayIncentivizedAd", placement);
		}
			
		public bool IsAdReady(string placement) {
			return javaObj.Call<bool>("IsAdReady", placement);
		}

		public bool IsIncentivizedAdReady(string placement) {
			return javaObj.Call<bool>("IsIncentivizedAdReady", placement);
		}
	}
}
