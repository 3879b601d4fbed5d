using System;
using UnityEngine;

namespace TaldeDex.Internal {
	public class PlatformServices : MonoBehaviour {
		public Texture2D facebookDefaultImage;

		public void SendFacebookAccountUpdate(string msg) { throw new NotImplementedException("[analytics]"); }

		public void SendSetUserEmail(string email) { throw new NotImplementedException("[analytics]"); }

		public void SendLeaderboardScores(string json) { throw new NotImplementedException("[analytics]"); }
	}
}
