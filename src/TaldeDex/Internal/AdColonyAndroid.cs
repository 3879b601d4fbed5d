/*
 * Forwards each ad call, under the same method name, to one Java object created in the
 * constructor; show and readiness methods return the Java method's bool unchanged.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	internal class AdColonyAndroid : IAdColony {
		AndroidJavaObject javaObj;
		public AdColonyAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaAdColony");
		}
		public void Init() {
			javaObj.Call("Init");
		}

		public bool ShowVideoAd(string placement) {
			return javaObj.Call<bool>("ShowVideoAd", placement);
		}

		public bool ShowV4VCAd(string placement) {
			return javaObj.Call<bool>("ShowV4VCAd", placement);
		}

		/// <summary>
		/// The Java method must carry this exact name, spelling included.
		/// </summary>
		public bool IsVideoAdRead(string placement) { return javaObj.Call<bool>("IsVideoAdRead", placement); }
		public bool IsV4VCAdReady(string placement) { return javaObj.Call<bool>("IsV4VCAdReady", placement); }

	}
}
