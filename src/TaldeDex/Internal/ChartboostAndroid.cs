/*
 * Passes interstitial and rewarded-video calls by name to one Java object created in the
 * constructor, returning its bool for show and readiness checks.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	internal class ChartboostAndroid : IChartboost {
		AndroidJavaObject javaObj;
		public ChartboostAndroid() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaChartboost");
		}
		public void Init() {
			javaObj.Call("Init");
		}

		public bool ShowInterstitial(string placement) {
			return javaObj.Call<bool>("ShowInterstitial", placement);
		}

		public bool ShowRewardedVideo(string placement) {
			return javaObj.Call<bool>("ShowRewardedVideo", placement);
		}

		/// <summary>
		/// Caching returns nothing; whether an ad has loaded is known only by asking the matching
		/// readiness method afterwards.
		/// </summary>
		public void CacheInterstitial(string placement) { javaObj.Call("CacheInterstitial", placement); }
		public void CacheRewardedVideo(string placement) { javaObj.Call("CacheRewardedVideo", placement); }

		public bool IsInterstitialReady(string placement) { return javaObj.Call<bool>("IsInterstitialReady", placement); }
		public bool IsRewardedVideoReady(string placement) { return javaObj.Call<bool>("IsRewardedVideoReady", placement); }
	}
}
