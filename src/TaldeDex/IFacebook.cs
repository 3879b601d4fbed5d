/*
 * Contract for social login, permissions, score submission, leaderboards and profile pictures;
 * FacebookDummy answers it with false, empty strings, an empty list or null.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace TaldeDex {
	public interface IFacebook {
		bool UpdateParamFromRemote(string[] path, int idx, object value);
		void Login();
		bool IsLoggedIn();
		void Logout();
		string GetUserId();
		string GetUserData();
		bool HavePublishPermissions();
		void AskPublishPermissions();
		void SubmitScore(int score);
		void CheckScore(IGraphResult result, int score);
		void GetLeaderboardScores(int maxResults);
		IEnumerable<string> GetPermissions();
		Texture2D GetProfilePicture(string id);
		void SetDefaultProfilePicture(Texture2D tex);
	}
}
