/*
 * Fans each analytics call out to every registered driver through one multicast event per driver
 * method. RegisterDriver subscribes a driver's methods to all seventeen events, and
 * UnregisterDriver removes them. The public forwarding methods raise these events with no null
 * check, so at least one driver must be registered before any call, or the call throws
 * NullReferenceException. Some calls also run the custom dimension callback, passing it the shared
 * gameMetrics. Gem sinks and sources also increment a game-services event counter.
 */
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;

namespace TaldeDex.Internal {
public class Analytics : IAnalytics {
	/// <summary>
	/// Each delegate matches the signature of the IAnalyticsDriver method of the same name, so that
	/// method can be subscribed to the event as a method group.
	/// </summary>
	delegate void EnterScreenDelegate(string name);
	delegate void LogErrorDelegate(string logString, string stackTrace, LogType type);
	delegate void SendEventDelegate(string category, string action, string label, long value, Dictionary<string, string> extraParams);
	delegate void RegisterPurchaseDelegate(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature);
	delegate void SinkVirtualResourceDelegate(string gemType, float amount, string itemType, string itemId);
	delegate void SourceVirtualResourceDelegate(string gemType, float amount, string itemType, string itemId);
	delegate void LevelStartedDelegate(int level);
	delegate void LevelAchievedDelegate(int level, int score, bool isTutorial);
	delegate void LevelFailedDelegate(int level, int score);
	delegate void SetUserEmailDelegate(string email);
	delegate void SetSampleRateDelegate(int sampleRate);
	delegate void SetLeftHandedDelegate(bool active);
	delegate void SetRemoteParamsVersionDelegate(int version);
	delegate void NoMoreTimersDelegate(bool noMore);
	delegate void AppPauseDelegate(bool isPaused);
	delegate void SendQualityEventDelegate(string eventName);
	delegate void SendCustomDimensionDelegate(int custId, string custString, string value);

	event EnterScreenDelegate OnEnterScreen;
	event LogErrorDelegate OnLogError;
	event SendEventDelegate OnSendEvent;
	event RegisterPurchaseDelegate OnRegisterPurchase;
	event SinkVirtualResourceDelegate OnSinkVirtualResource;
	event SourceVirtualResourceDelegate OnSourceVirtualResource;
	event LevelStartedDelegate OnLevelStarted;
	event LevelAchievedDelegate OnLevelAchieved;
	event LevelFailedDelegate OnLevelFailed;
	event SetUserEmailDelegate OnSetUserEmail;
	event SetSampleRateDelegate OnSetSampleRate;
	event SetLeftHandedDelegate OnSetLeftHanded;
	event SetRemoteParamsVersionDelegate OnSetRemoteParamsVersion;
	event NoMoreTimersDelegate OnNoMoreTimers;
	event AppPauseDelegate OnAppPause;
	event SendQualityEventDelegate OnSendQualityEvent;
	event SendCustomDimensionDelegate OnSendCustomDimension;

	/// <summary>
	/// Counts ad display attempts that are still pending. AdNetworkTryDisplay adds one, and
	/// AdNetworkDisplayedAd subtracts one. AdNetworkFailed always subtracts one but reports only if
	/// the count was above zero beforehand. Example: one try gives 1, and a failure reports and
	/// leaves 0. A second failure then sends nothing and leaves -1.
	/// </summary>
	int adDisplayLock = 0;

	IGameServicesInternal gameServices;
	/// <summary>
	/// Set only by RegisterDriver. UnregisterDriver does not clear it.
	/// </summary>
	AnalyticsFentara analyticsFentara;
	/// <summary>
	/// Null until SetCustomDimensionCallback is called. While null, SetCustomDimension does
	/// nothing.
	/// </summary>
	CustomDimensionCallback cdc;
	IGameMetrics gameMetrics;

	public Analytics(IGameServicesInternal gameServices) {
		this.gameServices = gameServices;
		// Fetched once here from the Services singleton and handed to the custom dimension
		// callback on every trigger.
		this.gameMetrics = Services.GetInstance().GetGameMetrics();
	}

	public void RegisterDriver(IAnalyticsDriver driver) {
		// Only an AnalyticsFentara is kept for remote settings; registering a second one replaces
		// the first reference.
		if (driver is AnalyticsFentara) {
			Log.d("Got analytics driver AnalyticsFentara.");
			this.analyticsFentara = (AnalyticsFentara)driver;
		}
		// A multicast delegate calls its handlers in the order they were added, so drivers receive
		// each call in registration order. Registering the same driver twice makes it receive
		// every call twice.
		OnEnterScreen += driver.EnterScreen;
		OnLogError += driver.LogError;
		OnSendEvent += driver.SendEvent;
		OnRegisterPurchase += driver.RegisterPurchase;
		OnSinkVirtualResource += driver.SinkVirtualResource;
		OnSourceVirtualResource += driver.SourceVirtualResource;
		OnLevelStarted += driver.LevelStarted;
		OnLevelAchieved += driver.LevelAchieved;
		OnLevelFailed += driver.LevelFailed;
		OnSetUserEmail += driver.SetUserEmail;
		OnSetSampleRate += driver.SetSampleRate;
		OnSetLeftHanded += driver.SetLeftHanded;
		OnSetRemoteParamsVersion += driver.SetRemoteParamsVersion;
		OnNoMoreTimers += driver.NoMoreTimers;
		OnAppPause += driver.AppPause;
		OnSendQualityEvent += driver.SendQualityEvent;
		OnSendCustomDimension += driver.SendCustomDimension;
	}

	public void UnregisterDriver(IAnalyticsDriver driver) {
		// Removal matches on the same driver instance and method. Removing a driver that was never
		// added leaves each event unchanged.
		OnEnterScreen -= driver.EnterScreen;
		OnLogError -= driver.LogError;
		OnSendEvent -= driver.SendEvent;
		OnRegisterPurchase -= driver.RegisterPurchase;
		OnSinkVirtualResource -= driver.SinkVirtualResource;
		OnSourceVirtualResource -= driver.SourceVirtualResource;
		OnLevelStarted -= driver.LevelStarted;
		OnLevelAchieved -= driver.LevelAchieved;
		OnLevelFailed -= driver.LevelFailed;
		OnSetUserEmail -= driver.SetUserEmail;
		OnSetSampleRate -= driver.SetSampleRate;
		OnSetLeftHanded -= driver.SetLeftHanded;
		OnSetRemoteParamsVersion -= driver.SetRemoteParamsVersion;
		OnNoMoreTimers -= driver.NoMoreTimers;
		OnAppPause -= driver.AppPause;
		OnSendQualityEvent -= driver.SendQualityEvent;
		OnSendCustomDimension -= driver.SendCustomDimension;
	}

	/// <summary>
	/// path[idx] is the current key segment; "fentara" hands the rest of the path, starting at idx
	/// + 1, to that driver.
	/// </summary>
	public bool UpdateParamFromRemote(string[] path, int idx, object value) {
		switch (path[idx]) {
		case "sample_rate":
			// Remote values arrive boxed as long, so the value is unboxed to long and then
			// narrowed to int. A value boxed as any other type throws InvalidCastException.
			SetSampleRate((int)(long)value);
			return true;
		case "fentara":
			// Throws if no AnalyticsFentara driver has been registered.
			return this.analyticsFentara.UpdateParamFromRemote(path, idx + 1, value);
		}
		// An unrecognised key returns false, which tells the caller the parameter was not handled
		// here.
		return false;
	}

	public void EnterScreen(string name) {
		OnEnterScreen(name);
		// Drivers are notified first, and only then is the callback run with the EnterScreen
		// trigger.
		SetCustomDimension(CustomDimensionTrigger.EnterScreen);
	}

	public void LogError(string logString, string stackTrace, LogType type) {
		OnLogError(logString, stackTrace, type);
	}

	public void SendEvent(string category, string action, string label, long value) {
		// This overload sends null extra parameters, so every driver's SendEvent must accept null
		// extraParams.
		OnSendEvent(category, action, label, value, null);
	}

	public void SendEvent(string category, string action, string label, long value, Dictionary<string, string> extraParams) {
		OnSendEvent(category, action, label, value, extraParams);
	}

	public void RegisterPurchase(ProductListing listing, string orderId, string storeName, string itemType, string cartType, string receipt, string signature) {
		OnRegisterPurchase(listing, orderId, storeName, itemType, cartType, receipt, signature);
	}

	public void AdNetworkTotalFailure(string placement) {
		// Ad outcomes travel on the generic event channel with category "AdNetwork", the placement
		// or network as label, and value 0.
		OnSendEvent("AdNetwork", "TotalFailure", placement, 0, null);
	}

	public void AdNetworkDisplayedAd(string network) {
		OnSendEvent("AdNetwork", "Shown", network, 0, null);
		--this.adDisplayLock;
	}

	public void AdNetworkFailed(string network) {
		// The decrement is postfix, so the comparison sees the count from before this failure.
		if (this.adDisplayLock-- > 0) {
			OnSendEvent("AdNetwork", "Failed", network, 0, null);
		}
	}

	public void AdNetworkNotReady(string network) {
		OnSendEvent("AdNetwork", "NotReady", network, 0, null);
	}

	public void AdNetworkTryDisplay(string network) {
		++this.adDisplayLock;
	}

	public void AdNetworkClickedAd(string network) {
		OnSendEvent("AdNetwork", "Clicked", network, 0, null);
	}

	public void SinkVirtualResource(string gemType, float amount, string itemType, string itemId) {
		OnSinkVirtualResource(gemType, amount, itemType, itemId);
		if (gemType == "gems") {
			// Only the resource type "gems" is counted. The int cast truncates toward zero, so an
			// amount of 2.9 adds 2.
			gameServices.EventIncrement("YOUR_GEMS_SPENT_EVENT_ID", (int)amount);
		}
	}

	public void SourceVirtualResource(string gemType, float amount, string itemType, string itemId) {
		OnSourceVirtualResource(gemType, amount, itemType, itemId);
		if (gemType == "gems") {
			gameServices.EventIncrement("YOUR_GEMS_EARNED_EVENT_ID", (int)amount);
		}
	}

	public void LevelStarted(int level) {
		OnLevelStarted(level);
	}

	public void LevelAchieved(int level, int score, bool isTutorial) {
		OnLevelAchieved(level, score, isTutorial);
		SetCustomDimension(CustomDimensionTrigger.LevelAchieved);
	}

	public void LevelFailed(int level, int score) {
		OnLevelFailed(level, score);
	}

	public void SetUserEmail(string email) {
		OnSetUserEmail(email);
	}

	public void SetSampleRate(int sampleRate) {
		OnSetSampleRate(sampleRate);
	}

	public void SetLeftHanded(bool active) {
		OnSetLeftHanded(active);
	}

	public void SetRemoteParamsVersion(int version) {
		OnSetRemoteParamsVersion(version);

		// The version reaches the callback as its decimal string, e.g. 12 becomes "12".
		SetCustomDimension(CustomDimensionTrigger.RemoteParamsVersion, version.ToString());
	}

	public void NoMoreTimers(bool noMore) {
		OnNoMoreTimers(noMore);

		// Uses the RemoteParamsVersion trigger, with the data "True" or "False".
		SetCustomDimension(CustomDimensionTrigger.RemoteParamsVersion, noMore ? "True" : "False");
	}

	public void AppPause(bool isPaused) {
		OnAppPause(isPaused);
	}

	public void SendQualityEvent(string eventName) {
		OnSendQualityEvent(eventName);
	}

	public void SetCustomDimensionCallback(CustomDimensionCallback callback) {
		cdc = callback;
		// Setting the callback runs it at once with the Constructor trigger, before any other
		// trigger can reach it.
		SetCustomDimension(CustomDimensionTrigger.Constructor);
	}

	public void SetCustomDimension(CustomDimensionTrigger trigger, string data = null) {
		if (cdc != null) {
			cdc(trigger, gameMetrics, data);
		}
	}

	public void SendCustomDimension(int custId, string custString, string value) {
		// Hands the dimension to every driver. Each driver chooses whether it keys the dimension
		// by custId or by custString.
		OnSendCustomDimension(custId, custString, value);
	}
}
}
