using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TaldeDex.Internal {
	/// <summary>
	/// The scene object that hosts the SDK: it runs the SDK's coroutines and receives, by SendMessage
	/// with one string, the messages of the platform's native code and of FacebookUnity.
	/// </summary>
	public class PlatformServices : MonoBehaviour {
		public Texture2D facebookDefaultImage;

		static PlatformServices current;

		// The SDK starts with the first scene and its host stays through scene loads; a later scene's copy leaves.
		void Awake() {
			if (current != null && current != this) {
				Destroy(gameObject);
				return;
			}
			current = this;
			DontDestroyOnLoad(gameObject);
			Services.GetInstance();
		}

		// The back key (Escape) runs the action set last.
		void Update() {
			if (!Input.GetKeyDown(KeyCode.Escape)) return;
			var action = Services.GetInstance().GetBackKeyAction();
			if (action != null) action();
		}

		public void SendProductListing(string json) { ((Store)Services.GetInstance().GetStore()).UpdateListing(new MessageProductListing(json)); }

		public void SendProductActivation(string json) { ((Store)Services.GetInstance().GetStore()).ActivateProduct(new MessageProductActivation(json)); }

		// A cloud memento newer by play time is adopted at once, and the game restarts on it: the services
		// are built again over the adopted data and the scene loads again, so every holder loads it.
		public void SendGameStateLoaded(string json) {
			var msg = new MessageGameStateLoad(json);
			if (!Storage().LoadFromCloud(msg.playtime, msg.data)) return;
			Storage().ConflictResolveRemote();
			Storage().restartingCloudSave = true;
			Storage().SaveAll();
			Services.Restart();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}

		public void SendGameStateSaved(string msg) { Storage().GameCenterSaveComplete(); }

		public void SendGameStateNotFound(string msg) { Storage().CloudDataNotFound(); }

		// Analytics hears of every pause and resume; a resume activates the Facebook app again.
		void OnApplicationPause(bool paused) {
			Services.GetInstance().GetAnalytics().AppPause(paused);
			if (paused) Storage().SaveToCloud();
			else ((IFacebookInternal)Services.GetInstance().GetFacebook()).ActivateApp();
		}

		void OnApplicationQuit() { Storage().SaveToCloud(); }

		static PersistentStorageGameServices Storage() { return (PersistentStorageGameServices)Services.GetInstance().GetPersistentStorage(); }

		// The Facebook account changed (login, logout, permissions): listeners query it again.
		public event Action OnFacebookAccountUpdate;

		public event Action<MessageLeaderboardScores> OnLeaderboardScores;

		public void SendFacebookAccountUpdate(string msg) {
			if (OnFacebookAccountUpdate != null) OnFacebookAccountUpdate();
		}

		public void SendSetUserEmail(string email) { Services.GetInstance().GetAnalytics().SetUserEmail(email); }

		public void SendLeaderboardScores(string json) {
			var msg = new MessageLeaderboardScores(json);
			if (OnLeaderboardScores != null) OnLeaderboardScores(msg);
		}
	}
}
