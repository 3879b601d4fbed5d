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
			facebook = factory.NewFacebook();
			facebook.SetGameMetrics(gameMetrics);
			analytics = new Analytics(gameServices);
			storeImpl = factory.NewStore();
			store = new Store(storeImpl, storage, analytics);
			new StoreConfigurator(store).Setup(MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("store").text) as Dictionary<string, object>);
			i18n = new LocalizationSupport();
			storage.EnableCloudSave(gameSettings.GetBool("_CLOUDSAVE", true));
			ready = true;
			Log.i("Services ready");
		}

		public static IEnumerator WaitForInit() {
			while (instance == null || !instance.ready) yield return null;
		}

		public static string GetMetaData() { throw new NotImplementedException("[services]"); }

		public bool InitReady() { return ready; }

		public LocalizationSupport GetI18NSupport() { return i18n; }

		public void OpenStoreForUpdate() { throw new NotImplementedException("[services]"); }

		public IGameMetrics GetGameMetrics() { return gameMetrics; }

		public INotifications GetNotifications() { return notifications; }

		public IFacebook GetFacebook() { return facebook.GetPublicInterface(); }

		public IStore GetStore() { return store; }

		public IPersistentStorage GetPersistentStorage() { return storage; }

		public IAnalytics GetAnalytics() { return analytics; }

		public Action GetBackKeyAction() { return backKeyAction; }

		public void SetBackKeyAction(Action action) { backKeyAction = action; }

		public void ResetBackKeyAction() { backKeyAction = null; }
	}
}
