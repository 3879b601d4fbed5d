/*
 * Contract for sign-in, leaderboards and achievements; achievement progress takes a double
 * percent, while completion needs no value.
 */
namespace TaldeDex {
	public interface IGameServices {
		void AutoSignIn();
		bool IsSignedIn();
		void SignIn();
		void SignOut();
		string GetPlayerId();
		string GetPlayerDisplayName();
		void SubmitScore(int score);
		void GetLeaderboardScores(int maxResults);
		void SubmitAchievementProgress(string achievement, double percent);
		void SubmitAchievementComplete(string achievement);
		void ResetAchievements();
		void ShowLeaderboard();
		void ShowAchievements();
	}
}
