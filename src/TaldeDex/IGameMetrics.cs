/*
 * Read-only view of player figures; GameMetrics implements it from its saved memento.
 */
using System;

namespace TaldeDex {
	public interface IGameMetrics {
		bool IsLeftHanded();
		int GetFeaturesBought();
		int GetMaxScoreAchieved();
		int GetFacebookFriends();
		int GetFeaturesUnlocked();
		string GetSpenderProfile();
		TimeSpan GetPlayTime();
	}
}
