using System;

namespace TaldeDex {
	public class GameMetrics : IGameMetrics {
		public GameMetrics(IPersistentStorage storage, GameSettings gameSettings) { throw new NotImplementedException("[storage]"); }

		public bool IsLeftHanded() { throw new NotImplementedException("[analytics]"); }

		public int GetFeaturesBought() { throw new NotImplementedException("[analytics]"); }

		public int GetMaxScoreAchieved() { throw new NotImplementedException("[analytics]"); }

		public int GetFacebookFriends() { throw new NotImplementedException("[analytics]"); }

		public int GetFeaturesUnlocked() { throw new NotImplementedException("[analytics]"); }

		public string GetSpenderProfile() { throw new NotImplementedException("[analytics]"); }

		public void SetFacebookFriends(int count) { throw new NotImplementedException("[analytics]"); }

		public TimeSpan GetPlayTime() { throw new NotImplementedException("[storage]"); }
	}
}
