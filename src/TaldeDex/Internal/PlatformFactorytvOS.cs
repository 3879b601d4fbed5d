/*
 * Implements IPlatformFactory with fourteen New methods, each of which builds and returns a new
 * instance of a type whose name ends in Dummy or Null, one per service interface. The factory
 * holds no state, so its methods can be called in any order, and each call returns a distinct
 * object.
 */
using UnityEngine;

namespace TaldeDex.Internal
{
    internal class PlatformFactorytvOS : IPlatformFactory
    {
        /// <summary>
        /// Every call creates a new StoreDummy, so callers that need one shared store must keep the
        /// first instance themselves.
        /// </summary>
        public IStoreImpl NewStore()
        {
            return new StoreDummy();
        }

        public IGoogleAnalytics NewGoogleAnalytics()
        {
            return new GoogleAnalyticsNull();
        }

        public IFirebase NewFirebase()
        {
            return new FirebaseNull();
        }

        public IGameServicesInternal NewGameServices()
        {
            return new GameServicesDummy();
        }

        public IGameAnalytics NewGameAnalytics()
        {
            return new GameAnalyticsNull();
        }

        public IAdColony NewAdColony()
        {
            return new AdColonyDummy();
        }

        public IChartboost NewChartboost()
        {
            return new ChartboostNull();
        }

        public IVungle NewVungle()
        {
            return new VungleNull();
        }

        public IAppsFlyer NewAppsFlyer()
        {
            return new AppsFlyerNull();
        }

        public IGoogleTagManager NewGoogleTagManager()
        {
            return new GoogleTagManagerNull();
        }

        public IMediaSharePlatform NewMediaShare()
        {
            return new MediaShareDummy();
        }

        public IFacebookInternal NewFacebook()
        {
            return new FacebookDummy();
        }

        public IHardware NewHardware()
        {
            return new HardwareDummy();
        }

        public INotifications NewNotifications()
        {
            return new NotificationsDummy();
        }
    }
}
