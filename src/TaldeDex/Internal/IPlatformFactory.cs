/*
 * Factory with one New method per platform service, each returning that service's interface, e.g.
 * NewFacebook gives an IFacebookInternal.
 */
namespace TaldeDex.Internal {
	public interface IPlatformFactory {
		IStoreImpl NewStore();
		IGoogleAnalytics NewGoogleAnalytics();
		IFirebase NewFirebase();
		IGameServicesInternal NewGameServices();
		IGameAnalytics NewGameAnalytics();
		IAdColony NewAdColony();
		IChartboost NewChartboost();
		IVungle NewVungle();
		IAppsFlyer NewAppsFlyer();
		IGoogleTagManager NewGoogleTagManager();
		IMediaSharePlatform NewMediaShare();
		IFacebookInternal NewFacebook();
		IHardware NewHardware();
		INotifications NewNotifications();
	}
}
