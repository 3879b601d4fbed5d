/*
 * Builds the Android implementation of each platform service; every call constructs a new object,
 * and the Android classes create their Java object in their constructors, so calling a method
 * twice yields two separate instances. Only NewFacebook returns a class without the Android
 * suffix.
 */
using UnityEngine;
namespace TaldeDex.Internal {
	class PlatformFactoryAndroid : IPlatformFactory {
		public PlatformFactoryAndroid() { }

		public IStoreImpl NewStore() {
			return new StoreAndroid();
		}

		public IGoogleAnalytics NewGoogleAnalytics() {
			return new GoogleAnalyticsAndroid();
		}
			
		public IFirebase NewFirebase() {
			return new FirebaseAndroid();
		}
			
		public IGameServicesInternal NewGameServices() {
			return new GameServicesAndroid();
		}

		public IGameAnalytics NewGameAnalytics() {
			return new GameAnalyticsAndroid();
		}

		public IAdColony NewAdColony() { return new AdColonyAndroid(); }
		public IChartboost NewChartboost() { return new ChartboostAndroid(); }
		public IVungle NewVungle() { return new VungleAndroid(); }
		public IAppsFlyer NewAppsFlyer() { return new AppsFlyerAndroid(); }
		public IGoogleTagManager NewGoogleTagManager() { return new GoogleTagManagerAndroid(); }
		public IMediaSharePlatform NewMediaShare() { return new MediaShareAndroid(); }
		public IFacebookInternal NewFacebook() { return new FacebookUnity(); }
        public IHardware NewHardware() { return new HardwareAndroid(); }
        public INotifications NewNotifications() { return new NotificationsAndroid(); }
    }
}
