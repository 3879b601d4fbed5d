/*
 * Passes game-services calls by name to one Java object created in the constructor and returns its
 * bool or string results directly. The same object serves both the public and internal interfaces,
 * since GetPublicInterface returns this. The three leaderboard calls each pass the same fixed
 * leaderboard id string.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace TaldeDex.Internal {
    class GameServicesAndroid : IGameServices, IGameServicesInternal {
        AndroidJavaObject javaObj;
        public GameServicesAndroid() {
            javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaGameServices");
        }
        #region IGameServices
        public void AutoSignIn() { javaObj.Call("AutoSignIn"); }
        public bool IsSignedIn() { return javaObj.Call<bool>("IsSignedIn"); }
        public void SignIn() { javaObj.Call("SignIn"); }
        public void SignOut() { javaObj.Call("SignOut"); }
        public string GetPlayerId() { return javaObj.Call<string>("GetPlayerId"); }
        public string GetPlayerDisplayName() { return javaObj.Call<string>("GetPlayerDisplayName"); }
        /// <summary>
        /// Score and leaderboard calls take no leaderboard argument; the id is the literal written
        /// in each call, so all three must be changed together.
        /// </summary>
        public void SubmitScore(int score) { javaObj.Call("SubmitScore", "towerpower.leaderboard.scores", score); }
        public void GetLeaderboardScores(int maxResults) { javaObj.Call("GetLeaderboardScores", "towerpower.leaderboard.scores", maxResults); }
        public void SubmitAchievementProgress(string achievement, double percent) { javaObj.Call("SubmitAchievementProgress", achievement, percent); }
        public void SubmitAchievementComplete(string achievement) { javaObj.Call("SubmitAchievementComplete", achievement); }
        public void ResetAchievements() { javaObj.Call("ResetAchievements"); }
        public void ShowLeaderboard() { javaObj.Call("ShowLeaderboard", "towerpower.leaderboard.scores"); }
        public void ShowAchievements() { javaObj.Call("ShowAchievements"); }
        #endregion

        #region IGameServicesInternal
        public IGameServices GetPublicInterface() { return this; }
        /// <summary>
        /// Play time crosses as whole milliseconds in a long; 1.5 minutes becomes 90000, and
        /// fractions of a millisecond are truncated.
        /// </summary>
        public void SaveGameState(TimeSpan playTime, string data) { javaObj.Call("SaveGameState", (long)playTime.TotalMilliseconds, data); }
        /// <summary>
        /// Returns nothing; the call only asks the Java side to begin loading.
        /// </summary>
        public void LoadGameStateAsync() { javaObj.Call("LoadGameStateAsync"); }
        public void DeleteGameState() { javaObj.Call("DeleteGameState"); }
        public void EventIncrement(string id, int count) { javaObj.Call("EventIncrement", id, count); }

        #endregion
    }
}
