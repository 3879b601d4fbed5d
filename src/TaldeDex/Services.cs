using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex.Internal;

namespace TaldeDex {
	/// <summary>
	/// The SDK's services, built once on first use over the platform's factory. The scene's
	/// PlatformServices object must exist first: Facebook and Fentara look it up while being built.
	/// </summary>
	public class Services {
		static Services instance;
		// The game's own tag manager container; the remote parameter document is read from it.
		const string TAG_MANAGER_CONTAINER = "YOUR_GTM_CONTAINER_ID";

		bool ready;
		Action backKeyAction;
		IPlatformFactory factory;
		GameSettings gameSettings;
		IGameServicesInternal gameServices;
		PersistentStorageGameServices storage;
		GameMetrics gameMetrics;
		IFacebookInternal facebook;
		Analytics analytics;
		IStoreImpl storeImpl;
		Store store;
		INotifications notifications;
		LocalizationSupport i18n;
		IAdColony adColony;
		IChartboost chartboost;
		IVungle vungle;
		IHardware hardware;
		IMediaSharePlatform mediaShare;

		public static Services GetInstance() {
			if (instance == null) {
				// Set before Init: Analytics asks for the game metrics while it is being built.
				instance = new Services();
				instance.Init();
			}
			return instance;
		}

		void Init() {
			factory = Application.platform == RuntimePlatform.Android ? (IPlatformFactory)new PlatformFactoryAndroid() : new PlatformFactorytvOS();
			gameSettings = new GameSettings();
			gameServices = factory.NewGameServices();
			storage = new PersistentStorageGameServices(gameServices, new PersistentStoragePlayerPrefs());
			storage.SetGameSettings(gameSettings);
			gameMetrics = new GameMetrics(storage, gameSettings);
			storage.SetGameMetrics(gameMetrics);
			notifications = factory.NewNotifications();
			adColony = factory.NewAdColony();
			adColony.Init();
			chartboost = factory.NewChartboost();
			chartboost.Init();
			vungle = factory.NewVungle();
			vungle.Init();
			hardware = factory.NewHardware();
			mediaShare = factory.NewMediaShare();
			facebook = factory.NewFacebook();
			facebook.SetGameMetrics(gameMetrics);
			analytics = new Analytics(gameServices);
			analytics.RegisterDriver(gameMetrics);
			analytics.RegisterDriver(new AnalyticsFentara(gameServices, facebook, storage, gameMetrics));
			analytics.RegisterDriver(new AnalyticsFirebase(factory.NewFirebase(), gameMetrics));
			analytics.RegisterDriver(new AnalyticsGameAnalytics(factory.NewGameAnalytics(), gameMetrics));
			analytics.RegisterDriver(new AnalyticsGoogleAnalytics(factory.NewGoogleAnalytics(), gameMetrics));
			analytics.RegisterDriver(new AnalyticsFacebook(facebook));
			analytics.RegisterDriver(new AnalyticsAppsFlyer(factory.NewAppsFlyer()));
			analytics.RegisterDriver(new AnalyticsAnswers());
			var hud = UnityEngine.Object.FindObjectOfType<DebugHUD>();
			if (hud != null) analytics.RegisterDriver(hud);
			storeImpl = factory.NewStore();
			store = new Store(storeImpl, storage, analytics);
			new StoreConfigurator(store).Setup(MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("store").text) as Dictionary<string, object>);
			var tagManager = factory.NewGoogleTagManager();
			tagManager.Init(TAG_MANAGER_CONTAINER);
			ApplyRemoteParams(tagManager.GetString("remote_params"));
			i18n = new LocalizationSupport();
			storage.EnableCloudSave(gameSettings.GetBool("_CLOUDSAVE", true));
			facebook.ActivateApp();
			ready = true;
			Log.i("Services ready");
		}

		/// <summary>
		/// Routes each value of a remote parameter document by its path of keys, the first key naming
		/// the receiver; a key nobody takes is ignored. Design values wait in RemoteGameDesign until
		/// their type is first used.
		/// </summary>
		public void ApplyRemoteParams(string json) {
			var doc = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (doc == null) return;
			foreach (var kv in doc) RouteRemoteParam(new List<string> { kv.Key }, kv.Value);
		}

		void RouteRemoteParam(List<string> path, object value) {
			var group = value as Dictionary<string, object>;
			if (group != null) {
				foreach (var kv in group) RouteRemoteParam(new List<string>(path) { kv.Key }, kv.Value);
				return;
			}
			string[] p = path.ToArray();
			switch (p[0]) {
			case "analytics":
				analytics.UpdateParamFromRemote(p, 1, value);
				break;
			case "facebook":
				facebook.GetPublicInterface().UpdateParamFromRemote(p, 1, value);
				break;
			case "products":
			case "batch":
				store.UpdateParamFromRemote(p, 0, value);
				break;
			case "design":
				RemoteGameDesign.UpdateParamFromRemote(p, 1, value);
				break;
			}
		}

		/// <summary>Builds the services again over what the storage holds now, as a restart of the game does.</summary>
		internal static void Restart() {
			instance = null;
			GetInstance();
		}

		public static IEnumerator WaitForInit() {
			while (instance == null || !instance.ready) yield return null;
		}

		/// <summary>The platform store's init metadata: the app identifier and the game's version.</summary>
		public static string GetMetaData() {
			return MiniJSON.Json.Serialize(new Dictionary<string, object> {
				{ "identifier", Application.identifier },
				{ "version", typeof(Services).Assembly.GetName().Version.ToString() }
			});
		}

		public bool InitReady() { return ready; }

		public LocalizationSupport GetI18NSupport() { return i18n; }

		public void OpenStoreForUpdate() { storeImpl.RequestReview(); }

		public IGameMetrics GetGameMetrics() { return gameMetrics; }

		public INotifications GetNotifications() { return notifications; }

		public IFacebook GetFacebook() { return facebook.GetPublicInterface(); }

		public IGameServices GetGameServices() { return gameServices.GetPublicInterface(); }

		public IAdColony GetAdColony() { return adColony; }

		public IChartboost GetChartboost() { return chartboost; }

		public IVungle GetVungle() { return vungle; }

		public IHardware GetHardware() { return hardware; }

		public IMediaSharePlatform GetMediaShare() { return mediaShare; }

		public IStore GetStore() { return store; }

		public IPersistentStorage GetPersistentStorage() { return storage; }

		public IAnalytics GetAnalytics() { return analytics; }

		public Action GetBackKeyAction() { return backKeyAction; }

		public void SetBackKeyAction(Action action) { backKeyAction = action; }

		public void ResetBackKeyAction() { backKeyAction = null; }
	}
}
