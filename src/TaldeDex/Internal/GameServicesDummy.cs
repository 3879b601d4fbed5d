using System;

namespace TaldeDex.Internal {
	/// <summary>
	/// The game-services stand-in of the non-Android factory: nobody is signed in; a save answers
	/// saved and a load answers no cloud data, through PlatformServices as the native services do.
	/// </summary>
	internal class GameServicesDummy : IGameServices, IGameServicesInternal {
		public void AutoSignIn() { }
		public bool IsSignedIn() { return false; }
		public void SignIn() { Log.d("TaldeDex.GameServicesDummy::SignIn()"); }
		public void SignOut() { }
		public string GetPlayerId() { return String.Empty; }
		public string GetPlayerDisplayName() { return String.Empty; }
		public void SubmitScore(int score) { }
		public void GetLeaderboardScores(int maxResults) { }
		public void SubmitAchievementProgress(string achievement, double percent) { }
		public void SubmitAchievementComplete(string achievement) { }
		public void ResetAchievements() { }
		public void ShowLeaderboard() { }
		public void ShowAchievements() { }

		public IGameServices GetPublicInterface() { return this; }
		// Answers at once through PlatformServices, as native game services do: saved, and no cloud data.
		public void SaveGameState(TimeSpan playTime, string data) {
			Log.d("TaldeDex.GameServicesDummy::SaveGameState({0}, {1})", (long)playTime.TotalMilliseconds, data);
			UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendGameStateSaved", String.Empty);
		}
		public void LoadGameStateAsync() { UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendGameStateNotFound", String.Empty); }
		public void DeleteGameState() { }
		public void EventIncrement(string id, int count) { }
	}
}
