using System;
using UnityEngine;

namespace TaldeDex.Internal {
	/// <summary>
	/// The scene object that hosts the SDK: it runs the SDK's coroutines and receives, by SendMessage
	/// with one string, the messages of the platform's native code and of FacebookUnity.
	/// </summary>
	public class PlatformServices : MonoBehaviour {
		public Texture2D facebookDefaultImage;

		public void SendProductListing(string json) { throw new NotImplementedException("[store]"); }

		public void SendProductActivation(string json) { throw new NotImplementedException("[store]"); }

		public void SendGameStateLoaded(string json) { throw new NotImplementedException("[storage]"); }

		public void SendGameStateSaved(string msg) { throw new NotImplementedException("[storage]"); }

		public void SendGameStateNotFound(string msg) { throw new NotImplementedException("[storage]"); }

		public void SendFacebookAccountUpdate(string msg) { throw new NotImplementedException("[analytics]"); }

		public void SendSetUserEmail(string email) { throw new NotImplementedException("[analytics]"); }

		public void SendLeaderboardScores(string json) { throw new NotImplementedException("[analytics]"); }
	}
}
