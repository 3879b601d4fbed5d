/*
 * Wraps the Facebook Unity SDK behind the game's IFacebook interface. It initialises and activates
 * the app, logs in with configurable read and publish permissions, fetches the user's profile and
 * granted permissions, logs app events and purchases, posts and reads scores, and loads profile
 * pictures. Asynchronous results reach the game through PlatformServices.SendMessage calls for
 * account updates, the user email and leaderboard JSON. A successful login runs a fixed chain:
 * LoginDone, UpdateUserData, UserDataResult, PermissionsResult, then InformAccountUpdate. The
 * permission list that chain fills is what IsLoggedIn, HavePublishPermissions and GetPermissions
 * read, and SetGameMetrics must be called before leaderboard results arrive.
 */
using System;
using UnityEngine;

using MiniJSON;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

namespace TaldeDex.Internal {

    internal class FacebookUnity : IFacebook, IFacebookInternal {
        /// <summary>
        /// Found once in the constructor. Every coroutine, every message to the game and the
        /// default picture go through it, so a PlatformServices object must already exist in the
        /// scene when this class is constructed.
        /// </summary>
        private PlatformServices platformServices;
        /// <summary>
        /// Supplies the player's best score and receives the friend count in GotScores. It stays
        /// null until SetGameMetrics is called.
        /// </summary>
        private GameMetrics gameMetrics;

        /// <summary>
        /// Raw JSON of the last /me reply. It is emptied on Login and Logout, so GetUserData
        /// returns an empty string while no profile is known.
        /// </summary>
        string userData = String.Empty;
        /// <summary>
        /// Holds only permissions whose status was "granted" in the last /me/permissions reply.
        /// PermissionsResult replaces the list each time rather than merging into it.
        /// </summary>
        List<string> permissions = new List<string>();

        /// <summary>
        /// Comma-separated lists read by GetPermissionList. The read, publish and field lists can
        /// be replaced through UpdateParamFromRemote, while the minimum set used by IsLoggedIn
        /// stays fixed.
        /// </summary>
        string readPermissions = "public_profile,email,user_birthday,user_friends";
        string readPermissionsMin = "public_profile,user_friends";
        string publishPermissions = "publish_actions";
        string userFields = "id,name,email,age_range,gender,birthday";

        /// <summary>
        /// Keyed by Facebook user id. It holds the texture handed out on the first request, which
        /// LoadProfilePicture later fills in place.
        /// </summary>
        private Dictionary<string, Texture2D> profilePicsCache = new Dictionary<string, Texture2D>();

        public FacebookUnity() {
            platformServices = UnityEngine.Object.FindObjectOfType<PlatformServices>();
        }

        public void SetGameMetrics(GameMetrics gameMetrics) {
            this.gameMetrics = gameMetrics;
        }

        public IFacebook GetPublicInterface() {
            return this;
        }

        /// <summary>
        /// Static, so it is shared by all instances. It stops a second ActivateApp from calling
        /// FB.Init while an earlier init is still pending.
        /// </summary>
        static bool inInit = false;

        public void ActivateApp() {
            if (inInit) {
                return;
            }

            // Once the SDK is initialised, only the activation event is sent. The init callback
            // also fetches user data when a session is already logged in after init.
            if (FB.IsInitialized) {
                FB.ActivateApp();
            }
            else {
                inInit = true;
                FB.Init(() => {
                    inInit = false;
                    FB.ActivateApp();
                    if (FB.IsLoggedIn)
                        UpdateUserData();
                });
            }
        }

        //
        // IFacebook

        public bool UpdateParamFromRemote(string[] path, int idx, object value) {
            // path[idx] is the key segment. Unknown keys return false so the caller knows the
            // parameter was not consumed, and a value that is not a string makes the cast throw.
            switch (path[idx]) {

                case "read_permissions":
                    readPermissions = (string)value;
                    return true;

                case "publish_permissions":
                    publishPermissions = (string)value;
                    return true;

                case "user_fields":
                    userFields = (string)value;
                    return true;

                default:
                    return false;
            }
        }

        public void LevelAchieved(int level, int score) {
            // Sends a custom score parameter alongside the standard level parameter. There is no
            // value to sum, hence the null.
            FB.LogAppEvent(
                "fb_mobile_level_achieved",
                null,
                new Dictionary<string, object>() {
                    { "fb_level", level },
                    { "fentara_score", score }
                }
            );
        }

        public void LogPurchase(string sku, float price, string currency) {
            FB.LogPurchase(price, currency, new Dictionary<string, object>() {
                { "fentara_sku", sku }
            });
        }

        public void SpentCredits(string gemType, float amount, string itemType, string itemId) {
            // amount is passed as the event's value to sum, so spending can be totalled per event.
            FB.LogAppEvent(
                "fb_mobile_spent_credits",
                amount,
                new Dictionary<string, object>() {
                    { "fentara_currency", gemType },
                    { "fentara_itemtype", itemType },
                    { "fentara_sku", itemId }
                }
            );
        }

        public void Login() {
            Log.d("Start Facebook login");
            // Cleared before the SDK call so stale profile data is not returned while the new
            // login is in progress.
            userData = String.Empty;
            FB.LogInWithReadPermissions(
                GetPermissionList(readPermissions),
                (ILoginResult result) => LoginDone(result, false)
            );
        }

        public bool IsLoggedIn() {
            // An SDK session alone is not enough. The cached permissions must also include
            // public_profile and user_friends, which are only known after PermissionsResult has
            // run.
            return FB.IsLoggedIn && HaveAllPermissions(GetPermissionList(readPermissionsMin));
        }

        public void Logout() {
            userData = String.Empty;
            FB.LogOut();
            InformAccountUpdate();
        }

        public string GetUserId() {
            // Returns an empty string rather than null when logged out, so GotScores can call
            // Equals on the result.
            return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : String.Empty;
        }

        public string GetUserData() {
            return userData;
        }

        public bool HavePublishPermissions() {
            return HaveAllPermissions(GetPermissionList(publishPermissions));
        }

        public void AskPublishPermissions() {
            // When not logged in, this logs in with read permissions first and passes true, so
            // LoginDone requests publish permission instead of fetching user data.
            if (!IsLoggedIn()) {
                FB.LogInWithReadPermissions(
                    GetPermissionList(readPermissions),
                    (ILoginResult result) => LoginDone(result, true)
                );
            }
            else {
                platformServices.StartCoroutine(DelayRequestPublishPermission());
            }
        }

        IEnumerator DelayRequestPublishPermission() {
            yield return new WaitForSeconds(1f);
            RequestPublishPermission();
        }

        void InformAccountUpdate() {
            // The game is told through a coroutine, one second later, with an empty string as the
            // message argument.
            platformServices.StartCoroutine(DelayInformAccountUpdate());
        }

        IEnumerator DelayInformAccountUpdate() {
            yield return new WaitForSeconds(1f);
            platformServices.SendMessage("SendFacebookAccountUpdate", String.Empty);
        }

        //
        // Score
        //

        public void SubmitScore(int score) {
            Log.d("Facebook score submit {0}", score);
            // Without publish permission the score is dropped without any message to the game.
            if (!HavePublishPermissions()) {
                return;
            }
            //already do a "check" before sending score... (!?)
            FB.API("/me/scores", HttpMethod.GET, (result) => CheckScore(result, score));
        }

        public void CheckScore(IGraphResult result, int score) {
            // On error the game receives an empty leaderboard and the score is not posted.
            if (result.Error != null && !result.Error.Equals(String.Empty)) {
                Log.e("Facebook get own score error! {0}", result.Error);
                SendScores();
                return;
            }

            Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // Posts only when Facebook holds no equal or higher score. For example, a stored 1200
            // and a new 1500 give a POST, while a new 1000 does not.
            if (NeedToSendScoreToFacebook(resultDict, score)) {
                DoSendScore(score);
            }
        }

        private bool NeedToSendScoreToFacebook(Dictionary<string, object> dict, int score) {
            // Any reply without data[0].score counts as no score yet, so the method returns true
            // and the score is posted.
            if (dict.ContainsKey("data")) {
                var dataList = dict["data"] as List<object>;

                if (dataList != null && dataList.Count > 0) {
                    var entry = dataList[0] as Dictionary<string, object>;

                    if (entry != null && entry.ContainsKey("score")) {
                        // MiniJSON yields integers as long, hence the unboxing to long before
                        // narrowing to int.
                        int fbScore = (int)(long)entry["score"];
                        Log.d("Current facebook score is {0}, testing to send {1}", fbScore, score);

                        if (fbScore >= score) {
                            Log.d("Current facebook score greater, will not send...");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void DoSendScore(int score) {
            var scoreData = new Dictionary<string, string>();
            scoreData.Add("score", score.ToString());

            FB.API("/me/scores", HttpMethod.POST, SubmitScoreDone, scoreData);
        }

        public void GetLeaderboardScores(int maxResults) {
            // When not logged in, the game still receives an empty leaderboard, so it is not left
            // waiting for a reply.
            if (!IsLoggedIn()) {
                SendScores();
                return;
            }

            var query = new Dictionary<string, string>();
            // GotScores expects each returned entry to carry a score and a user object with name
            // and id.
            query.Add("fields", "score");
            FB.API("/YOUR_FACEBOOK_APP_ID/scores", HttpMethod.GET, (result) => GotScores(result, maxResults), query);
        }

        public IEnumerable<string> GetPermissions() {
            // Returns empty when there is no session or token. Otherwise it returns the cached
            // list, which stays from the previous fetch until PermissionsResult runs again.
            if (!FB.IsLoggedIn) {
                return new string[0];
            }

            if (AccessToken.CurrentAccessToken == null) {
                return new string[0];
            }
            return permissions;
        }

        void LoginDone(ILoginResult result, bool askToPublish) {
            // The cancel and error paths call InformAccountUpdate directly. On success that call
            // is deferred to the end of the user-data chain.
            if (result.Cancelled) {
                Log.d("Facebook login cancelled.");
                InformAccountUpdate();
            }
            else if (FB.IsLoggedIn) {
                Log.d("Facebook login ok!, askToPublish={0}", askToPublish);
                if (askToPublish) {
                    platformServices.StartCoroutine(DelayRequestPublishPermission());
                }
                else {
                    UpdateUserData();
                }
            }
            else {
                Log.e("Facebook login error! {0}", result.Error);
                InformAccountUpdate();
            }
        }

        void UpdateUserData() {
            Log.d("Requesting Facebook user data");
            var query = new Dictionary<string, string>();
            query.Add("fields", userFields);
            FB.API("/me", HttpMethod.GET, UserDataResult, query);
        }

        void UserDataResult(IGraphResult result) {
            Log.d("Got Facebook user data result");

            // Stored before validation, so an error reply is visible through GetUserData until
            // Logout clears it.
            userData = result.RawResult;

            if (String.IsNullOrEmpty(userData)) {
                Log.d("Facebook, empty user data result");
                Logout();
                return;
            }

            Dictionary<string, object> resultDict = Json.Deserialize(userData) as Dictionary<string, object>;

            string email;
            // The email is forwarded only when the field exists and is non-null.
            if (resultDict != null && Utilities.TryGetValue(resultDict, "email", out email)) {
                if (email != null) {
                    platformServices.SendMessage("SendSetUserEmail", email);
                }
            }

            // Permissions are fetched only after user data succeeds. That step ends with
            // InformAccountUpdate, so the game hears of a login only once both are known. A reply
            // that is not a JSON object is an error too.
            if (resultDict == null || resultDict.ContainsKey("error")) {
                Log.d("Facebook error: {0}", resultDict == null ? userData : resultDict["error"]);
                Logout();
            }
            else {
                Log.d("Requesting currect Facebook permissions");
                FB.API("/me/permissions", HttpMethod.GET, PermissionsResult);
            }
        }

        void PermissionsResult(IGraphResult result) {
            Log.d("Got Facebook permisssion info result");

            Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // Reset before parsing, so an unparseable reply leaves no permissions and IsLoggedIn
            // then returns false.
            permissions = new List<string>();
            if (resultDict != null && resultDict.ContainsKey("data")) {

                // Entries lacking a permission or status field are skipped, and any status other
                // than "granted" is ignored.
                foreach (var item in (List<object>)resultDict["data"]) {
                    var dict = item as Dictionary<string, object>;
                    string perm;
                    string status;
                    if (Utilities.TryGetValue(dict, "permission", out perm) && Utilities.TryGetValue(dict, "status", out status)) {
                        if (status.Equals("granted"))
                            permissions.Add(perm);
                    }
                }
            }
            InformAccountUpdate();
        }

        void RequestPublishPermission() {
            Log.d("Requesting Facebook publish permission");
            FB.LogInWithPublishPermissions(GetPermissionList(publishPermissions), PublishPermissionResult);
        }

        void PublishPermissionResult(ILoginResult result) {
            if (result.Cancelled) {
                Log.d("Facebook publish permission cancelled.");
            }
            else if (result.Error != null && !result.Error.Equals(String.Empty)) {
                Log.e("Facebook publish permission error! {0}", result.Error);
            }
            else {
                Log.d("Facebook publish permission given.");
            }

            // Runs after cancel, error and success alike, so permissions are re-read and the game
            // is told after every outcome.
            UpdateUserData();
        }

        void SubmitScoreDone(IGraphResult result) {
            if (result.Error != null && !result.Error.Equals(String.Empty)) {
                Log.e("Facebook submit score error! {0}", result.Error);
            }
            else {
                Log.d("Submited score to Facebook.");
            }
        }

        void GotScores(IGraphResult result, int maxResults) {
            if (result.Error != null && !result.Error.Equals(String.Empty)) {
                Log.e("Facebook get scores error! {0}", result.Error);
                SendScores();
                return;
            }
            Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // rank counts from 1 in reply order, and n counts every entry and becomes the friend
            // count.
            int rank = 1;
            int n = 0;
            bool userInList = false;
            var list = new List<object>();
            foreach (var item in resultDict["data"] as List<object>) {
                n++;
                var entry = item as Dictionary<string, object>;
                int score = (int)(long)entry["score"];
                string name = (string)(entry["user"] as Dictionary<string,object>)["name"];
                string userFacebookId = ((string)(entry["user"] as Dictionary<string, object>)["id"]);

                bool isSelf = GetUserId().Equals((entry["user"] as Dictionary<string, object>)["id"]);

                if (isSelf) {
                    userInList = true;
                    // The player's own row shows the locally recorded best score instead of the
                    // one Facebook holds.
                    score = gameMetrics.GetMaxScoreAchieved();
                }

                // Keeps ranks below maxResults, the player's row wherever it falls, and rank
                // maxResults only if the player already appeared. With maxResults 3 and the player
                // at rank 5, ranks 1, 2 and 5 are kept; with the player at rank 2, ranks 1, 2 and
                // 3 are kept.
                if (rank < maxResults || ((rank == maxResults) && userInList) || isSelf) {
                    list.Add(new Dictionary<string, object>() { { "rank", rank }, { "name", name }, { "score", score }, { "self", isSelf }, { "fbid", userFacebookId } });
                }
                rank++;
            }
            gameMetrics.SetFacebookFriends(n);
            SendScores(list);
        }

        /// <summary>
        /// With no argument, the scores list is empty. Every leaderboard path ends here with the
        /// same JSON shape under the "leaderboard.facebook" id.
        /// </summary>
        void SendScores(object scores = null) {
            if (scores == null) {
                scores = new List<object>();
            }

            var dict = new Dictionary<string, object>() {
                              { "leaderboard", "leaderboard.facebook" },
                              { "scores", scores }
            };

            string json = Json.Serialize(dict, false);
            platformServices.SendMessage("SendLeaderboardScores", json);
        }

        private string[] GetPermissionList(string list) {
            // No trimming is done, so spaces around commas become part of a permission name.
            return list.Split(new char[] { ',' });
        }

        /// <summary>
        /// Each requested name must match an entry of the cached granted list exactly, including
        /// case.
        /// </summary>
        private bool HaveAllPermissions(string[] perms) {
            if (!FB.IsLoggedIn) {
                return false;
            }

            if (AccessToken.CurrentAccessToken == null) {
                return false;
            }

            foreach (var p in perms) {
                bool found = false;
                foreach (var c in permissions) {
                    if (c.Equals(p)) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    return false;
                }
            }
            return true;
        }

        public Texture2D GetProfilePicture(string id) {
            Texture2D texture;

            // A cached texture is returned even while its download is still running or after it
            // failed.
            if (profilePicsCache.TryGetValue(id, out texture)) {
                return texture;
            }

            // Uses a copy so loading into it leaves the shared default image unchanged. The copy's
            // size also sets the requested picture size.
            texture = UnityEngine.Object.Instantiate(platformServices.facebookDefaultImage);
            
            // When logged out, the copy is returned without caching, so a later call made after
            // login tries the download.
            if (FB.IsLoggedIn) {
                platformServices.StartCoroutine(LoadProfilePicture(id, texture, texture.width, texture.height));

                profilePicsCache[id] = texture;
            }

            return texture;
        }

        IEnumerator LoadProfilePicture(string id, Texture2D tex, int width, int height) {
            string url = "https://graph.facebook.com/" + id + "/picture";
            // Requests the picture at the texture's width and height, authorised with the current
            // access token.
            url += "?access_token=" + AccessToken.CurrentAccessToken.TokenString;
            url += "&width=" + width + "&height=" + height;

            WWW www = new WWW(url);

            yield return www;

            if (String.IsNullOrEmpty(www.error)) {
                // Overwrites the texture already handed out, so callers see the picture without
                // needing a new reference. On failure the default image remains.
                www.LoadImageIntoTexture(tex);
            }
            else {
                Log.e(www.error);
            }
        }

        public void SetDefaultProfilePicture(Texture2D tex) {
            // Affects only textures created afterwards, since cached ones keep their own copy.
            platformServices.facebookDefaultImage = tex;
        }
    }
}
