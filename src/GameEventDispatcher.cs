/*
 * Static publish-subscribe hub for game events: any code attaches handlers to the On events, and
 * any code raises one through the matching method, which passes its arguments straight to every
 * attached handler. Each raise method checks for null first, so raising an event nobody has
 * subscribed to does nothing instead of throwing. Because the events are static, handlers stay
 * attached across scenes until removed with -=. Handlers run synchronously on the caller's thread
 * in the order they were added, and an exception in one stops the rest.
 */
using System;

public static class GameEventDispatcher {
	public static event Action OnCurrencyBought;
	public static event Action<int> OnCoinsChanged;
	public static event Action<int> OnGemsChanged;
	/// <summary>
	/// Arguments arrive as (avatarIn, avatarOut), the order AvatarSwapped passes them.
	/// </summary>
	public static event Action<Avatar, Avatar> OnAvatarSwapped;
	public static event Action<Avatar> OnFusionSuccess;
	public static event Action OnFusionFail;
	public static event Action<Vase> OnVaseOpened;
	/// <summary>
	/// Arguments arrive as (vase, locked, inMainMenu), as OpenRewardVase passes them.
	/// </summary>
	public static event Action<RewardVase, bool, bool> OnOpenRewardVase;
	public static event Action<Tower> OnTowerHeightChanged;
	public static event Action<ScreenCanvas> OnEndEnterScreenCanvas;
	/// <summary>
	/// Arguments arrive as (previous, current); StateChanged does not compare them, so equal states
	/// are still published.
	/// </summary>
	public static event Action<GameState, GameState> OnStateChanged;
	public static event Action OnGamePaused;
	public static event Action OnGameUnpaused;
	public static event Action OnNotEnoughGems;
	public static event Action OnNotEnoughCoins;
	/// <summary>
	/// The bool is the fromButton flag given to OpenStoreScreen.
	/// </summary>
	public static event Action<bool> OnOpenStoreScreen;
	public static event Action OnCloseStoreScreen;

	public static void CurrencyBought() {
		if (OnCurrencyBought != null) OnCurrencyBought();
	}

	public static void CoinsChanged(int amount) {
		if (OnCoinsChanged != null) OnCoinsChanged(amount);
	}

	public static void GemsChanged(int amount) {
		if (OnGemsChanged != null) OnGemsChanged(amount);
	}

	public static void AvatarSwapped(Avatar avatarIn, Avatar avatarOut) {
		if (OnAvatarSwapped != null) OnAvatarSwapped(avatarIn, avatarOut);
	}

	public static void FusionSuccess(Avatar avatar) {
		if (OnFusionSuccess != null) OnFusionSuccess(avatar);
	}

	public static void FusionFail() {
		if (OnFusionFail != null) OnFusionFail();
	}

	public static void VaseOpened(Vase vase) {
		if (OnVaseOpened != null) OnVaseOpened(vase);
	}

	public static void OpenRewardVase(RewardVase vase, bool locked, bool inMainMenu) {
		if (OnOpenRewardVase != null) OnOpenRewardVase(vase, locked, inMainMenu);
	}

	public static void TowerHeightChanged(Tower tower) {
		if (OnTowerHeightChanged != null) OnTowerHeightChanged(tower);
	}

	public static void EndEnterScreenCanvas(ScreenCanvas screen) {
		if (OnEndEnterScreenCanvas != null) OnEndEnterScreenCanvas(screen);
	}

	public static void StateChanged(GameState previous, GameState current) {
		if (OnStateChanged != null) OnStateChanged(previous, current);
	}

	public static void GamePaused() {
		if (OnGamePaused != null) OnGamePaused();
	}

	public static void GameUnpaused() {
		if (OnGameUnpaused != null) OnGameUnpaused();
	}

	public static void NotEnoughGems() {
		if (OnNotEnoughGems != null) OnNotEnoughGems();
	}

	public static void NotEnoughCoins() {
		if (OnNotEnoughCoins != null) OnNotEnoughCoins();
	}

	public static void OpenStoreScreen(bool fromButton) {
		if (OnOpenStoreScreen != null) OnOpenStoreScreen(fromButton);
	}

	public static void CloseStoreScreen() {
		if (OnCloseStoreScreen != null) OnCloseStoreScreen();
	}
}
