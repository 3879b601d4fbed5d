/*
 * Queues analytics and purchase records as JSON strings in a serializable memento and uploads them
 * in batches from a coroutine. Each event method builds a dictionary headed by the same identifier
 * block, serializes it and appends it to one of two lists; purchases get their own list and URL.
 * The memento is loaded from persistent storage, or a new one is registered there when none is
 * stored or its version differs. A loop started in the constructor waits five seconds, drains the
 * purchase list, then the analytics list, and removes records only after a request succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TaldeDex.Internal {
    public class AnalyticsFentara : IAnalyticsDriver {
        /// <summary>
        /// Seconds the upload loop waits before each pass over both queues; a failed batch is
        /// retried no sooner than this.
        /// </summary>
        const float SEND_DELAY = 5f;
        /// <summary>
        /// Changing this makes LoadFromStorage drop any saved queues and register a fresh, empty
        /// memento.
        /// </summary>
        const int SAVE_VERSION = 1;
        const string SAVE_KEY = "ANAL_LEMON";
        /// <summary>
        /// Upper bound on records per POST; a queue of 23 goes out as 10, 10 and 3.
        /// </summary>
        const int MAX_MESSAGES_IN_BATCH = 10;
        IGameServicesInternal gameServices;
        IFacebookInternal facebook;
        IPersistentStorage storage;
        GameMetrics gameMetrics;
        /// <summary>
        /// Seconds since the Unix epoch at construction; every record of this run carries it next
        /// to its own timestamp.
        /// </summary>
        long launchTime;
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Memento memento = new Memento();
		/// <summary>
		/// Default endpoints; UpdateParamFromRemote can replace either, and the upload loop reads
		/// the field on each pass, so a change applies from the next batch.
		/// </summary>
		string urlAnalytics = "https://test-api.game-backend.example/analytics";
		string urlPurchase = "https://test-api.game-backend.example/purchases";

        /// <summary>
        /// Order matters: LoadFromStorage runs before LaunchEvent so the launch record lands in the
        /// loaded or registered memento, not in the field's initial one, which is replaced. The
        /// coroutine runs on the scene's PlatformServices object, so one must exist when this is
        /// constructed.
        /// </summary>
        public AnalyticsFentara(IGameServicesInternal gameServices, IFacebookInternal facebook, IPersistentStorage storage, GameMetrics gameMetrics) {
            launchTime = (long)(DateTime.UtcNow - epoch).TotalSeconds;
            this.gameServices = gameServices;
            this.facebook = facebook;
            this.storage = storage;
            this.gameMetrics = gameMetrics;
            LoadFromStorage();
            UnityEngine.Object.FindObjectOfType<PlatformServices>().StartCoroutine(SendMessageLoop());
            LaunchEvent();
        }

        #region IRemoteParamReceiver
        /// <summary>
        /// Only path[idx] is examined; url_analytics and url_purchase replace the matching endpoint
        /// and return true, any other key returns false. value must be a string or the cast throws.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value) {
            switch (path[idx]) {
            case "url_analytics":
                urlAnalytics = (string)value;
                return true;
            case "url_purchase":
                urlPurchase = (string)value;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Device data is read from SystemInfo and Screen at call time; the app name, version,
        /// build number and bundle identifier are fixed literals, not read from the app at run
        /// time.
        /// </summary>
        void LaunchEvent() {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "GameLaunch";
            m["deviceModel"] = SystemInfo.deviceModel;
            m["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
            m["graphicsDeviceVendor"] = SystemInfo.graphicsDeviceVendor;
            m["graphicsDeviceVersion"] = SystemInfo.graphicsDeviceVersion;
            m["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
            m["operatingSystem"] = SystemInfo.operatingSystem;
            m["supportsAccelerometer"] = SystemInfo.supportsAccelerometer;
            m["supportsGyroscope"] = SystemInfo.supportsGyroscope;
            m["supportsLocationService"] = SystemInfo.supportsLocationService;
            m["systemMemorySize"] = SystemInfo.systemMemorySize;
            m["screenDpi"] = Screen.dpi;
            m["screenWidth"] = Screen.width;
            m["screenHeight"] = Screen.height;
            m["appName"] = "towerpower";
            m["appVersion"] = "1.0.4";
            m["appBuildNumber"] = 179;
            m["appBundleIdentifier"] = "com.fentaragames.towerpowers";
			m["releaseBuild"] = true;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        /// <summary>
        /// Reads game metrics and the notification service at call time; leftHanded and notifActive
        /// are sent as the strings "true" or "false", not as JSON booleans like other records.
        /// </summary>
        public void EnterScreen(string name) {
            var notifications = Services.GetInstance().GetNotifications();
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "EnterScreen";
            m["screen"] = name;
            m["leftHanded"] = gameMetrics.IsLeftHanded() ? "true" : "false";
            m["featuresBought"] = gameMetrics.GetFeaturesBought();
            m["bestScore"] = gameMetrics.GetMaxScoreAchieved();
            m["fbFriendCount"] = gameMetrics.GetFacebookFriends();
            m["notifActive"] = notifications.IsNotificationsEnabled() ? "true" : "false";
            m["featuresUnlocked"] = gameMetrics.GetFeaturesUnlocked();
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void LogError(string logString, string stackTrace, LogType type) {
        }

        public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "Event";
            m["category"] = category;
            m["action"] = action;
            m["label"] = label;
            m["value"] = value;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        /// <summary>
        /// Goes to the purchase queue, which the upload loop sends before analytics on each pass;
        /// unlike the other records it has no type field.
        /// </summary>
        public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["listing"] = EncodeProductListing(listing);
            m["orderId"] = orderId;
            m["storeName"] = storeName;
            m["itemType"] = itemType;
            m["cartType"] = cartType;
            m["receipt"] = receipt;
            m["signature"] = signature;
            memento.purchaseMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "SinkVirtualResource";
            m["gemType"] = gemType;
            m["amount"] = amount;
            m["itemType"] = itemType;
            m["itemId"] = itemId;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "SourceVirtualResource";
            m["gemType"] = gemType;
            m["amount"] = amount;
            m["itemType"] = itemType;
            m["itemId"] = itemId;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void LevelStarted(int level) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "LevelStarted";
            m["level"] = level;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void LevelAchieved(int level, int score, bool isTutorial) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "LevelAchieved";
            m["level"] = level;
            m["isTutorial"] = isTutorial;
            m["score"] = score;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void LevelFailed(int level, int score) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "LevelFailed";
            m["level"] = level;
            m["score"] = score;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void SetUserEmail(string email) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "SetUserEmail";
            m["email"] = email;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void SetSampleRate(int sampleRate) {
            // do nothing
        }

		public void SetLeftHanded(bool active) {
			// do nothing
		}

        public void SetRemoteParamsVersion(int version) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "SetRemoteParamsVersion";
            m["version"] = version;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void NoMoreTimers(bool noMore) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = "NoMoreTimers";
            m["noMore"] = noMore;
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        /// <summary>
        /// One method covers both directions: true queues Suspend, false queues Resume.
        /// </summary>
        public void AppPause(bool isPaused) {
            var m = new Dictionary<string, object>();
            m["identifier"] = GetRegIdentifier();
            m["type"] = isPaused ? "Suspend" : "Resume";
            memento.analyticsMessages.Add(MiniJSON.Json.Serialize(m));
        }

        public void SendQualityEvent(string eventName) { /* do nothing */ }

        #region Internal
        /// <summary>
        /// A stored memento is used only if the key exists and its saved version equals
        /// SAVE_VERSION; otherwise stored queues are dropped and a new empty memento is registered
        /// under the key.
        /// </summary>
        void LoadFromStorage() {
            if (!storage.HasKey(SAVE_KEY) || storage.GetKeyVersion(SAVE_KEY) != SAVE_VERSION) {
                memento = new Memento();
                storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, true);
            } else {
                memento = storage.Load<Memento>(SAVE_KEY, true);
            }
        }

        /// <summary>
        /// Built fresh for every record: timestamp is the current Unix time in whole seconds,
        /// truncated by the cast, and the player and Facebook ids are queried each time, so they
        /// reflect the sign-in state when the event was queued.
        /// </summary>
        Dictionary<string, object> GetRegIdentifier() {
            return new Dictionary<string, object> {
                {"timestamp", (long)(DateTime.UtcNow - epoch).TotalSeconds},
                {"launchTime", launchTime},
                {"deviceId", SystemInfo.deviceUniqueIdentifier},
                {"playerId", gameServices.GetPublicInterface().GetPlayerId()},
                {"facebookId", facebook.GetPublicInterface().GetUserId()},
            };
        }

        /// <summary>
        /// Copies the listing's fields into a dictionary so the purchase record nests them as one
        /// JSON object.
        /// </summary>
        Dictionary<string, object> EncodeProductListing(ProductListing listing) {
            return new Dictionary<string, object> {
                {"sku", listing.sku},
                {"displayPrice", listing.displayPrice},
                {"price", listing.price},
                {"currency", listing.currency},
                {"gainCount", listing.gainCount},
                {"gainType", listing.gainType},
                {"inventoryPacks", listing.inventoryPacks},
                {"inventoryCount", listing.inventoryCount},
                {"onSale", listing.onSale},
                {"originalPrice", listing.originalPrice},
                {"referencePrice", listing.referencePrice}
            };
        }

        /// <summary>
        /// Runs for the life of the host object; the analytics queue waits each pass until the
        /// purchase queue has drained or failed.
        /// </summary>
        IEnumerator SendMessageLoop() {
            while(true) {
                yield return new WaitForSeconds(SEND_DELAY);
                yield return TrySendFromQueue(memento.purchaseMessages, urlPurchase);
                yield return TrySendFromQueue(memento.analyticsMessages, urlAnalytics);
            }
        }

        /// <summary>
        /// Sends the front of q in batches until it is empty or a request fails. Example: 23
        /// records go as 10, 10 and 3; if the second request fails, 13 remain and are retried after
        /// the next delay.
        /// </summary>
        IEnumerator TrySendFromQueue(List<string> q, string url) {
            while (q.Count > 0) {
                var regs = new List<object>();
                int regsCount = 0;
                while (regsCount < q.Count && regsCount < MAX_MESSAGES_IN_BATCH) {
                    // Stored strings are parsed back into objects so the body is one JSON document
                    // whose regs array holds objects, not quoted strings.
                    regs.Add(MiniJSON.Json.Deserialize(q[regsCount]));
                    ++regsCount;
                }
                var rootObj = new Dictionary<string, object> {
                    {"regs", regs}
                };
                string data = MiniJSON.Json.Serialize(rootObj);
                var header = new Dictionary<string, string>();
                header["Content-Type"] = "application/json";
                byte[] encodedData = Encoding.UTF8.GetBytes(data);
                WWW conn = new WWW(url, encodedData, header);
                yield return conn;
                if (string.IsNullOrEmpty(conn.error)) {
                    // Removes only the records just sent; records appended while the request was
                    // in flight sit after them and stay queued.
                    q.RemoveRange(0, regsCount);
                    conn.Dispose();
                } else {
                    Log.d("AnalyticsFentara: error sending messages. " + conn.error);
                    conn.Dispose();
                    // Ends this pass at the first error, keeping the unsent records at the front
                    // for the next pass.
                    yield break;
                }
            }
        }
        public void SendCustomDimension(int custId, string custString, string value) { /* do nothing */ }

        #region MEMENTO
        [Serializable]
        public class Memento {
            public List<string> purchaseMessages = new List<string>();
            public List<string> analyticsMessages = new List<string>();
        }
        #endregion
        #endregion
    }
}
