using System.Collections;
using TaldeDex;
using UnityEngine;

/// <summary>
/// The UI over every screen: the two currency counters, the store button, the next unlock and the fusion,
/// settings and progress buttons. At start it turns the store's notifications into the game's currency
/// events, so the counters follow the balances.
/// </summary>
public class GeneralUI : Singleton<GeneralUI> {
	public CurrencyUI gemsUI;
	public CurrencyUI coinsUI;

	[SerializeField]
	GameObject storeBtn;
	[SerializeField]
	GameObject nextUnlock;
	[SerializeField]
	GameObject fusionBtn;
	[SerializeField]
	GameObject settingsBtn;
	[SerializeField]
	GameObject progressBtn;

	IStore store;

	// Once PlatformServices has started the SDK.
	IEnumerator Start() {
		yield return Services.WaitForInit();
		store = Services.GetInstance().GetStore();
		store.OnBalanceChanged += OnBalanceChanged;
		store.OnPurchaseCompleted += OnPurchaseEnded;
		store.OnPurchaseFailed += OnPurchaseEnded;
		// The counters start at the saved balances.
		GameEventDispatcher.CurrencyBought();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (store != null) {
			store.OnBalanceChanged -= OnBalanceChanged;
			store.OnPurchaseCompleted -= OnPurchaseEnded;
			store.OnPurchaseFailed -= OnPurchaseEnded;
		}
	}

	void OnBalanceChanged(string currency, int balance) {
		if (currency == "coins") {
			GameEventDispatcher.CoinsChanged(balance);
		} else if (currency == "gems") {
			GameEventDispatcher.GemsChanged(balance);
		}
	}

	// Bought or not, the counters show the store's balances again.
	void OnPurchaseEnded(string sku) {
		GameEventDispatcher.CurrencyBought();
	}

	/// <summary>
	/// Runs the top screen's back action.
	/// </summary>
	public void Back() {
		ScreenCanvas.GoBack();
	}

	public void ShowRequiredButtons(RequiredButtons buttons) {
		gemsUI.gameObject.SetActive(buttons.currency);
		coinsUI.gameObject.SetActive(buttons.currency);
		storeBtn.SetActive(buttons.store);
		nextUnlock.SetActive(buttons.nextUnlock);
		fusionBtn.SetActive(buttons.fusion);
		settingsBtn.SetActive(buttons.settings);
		progressBtn.SetActive(buttons.progress);
	}

	public void ShowFusionBtn(bool show) { fusionBtn.SetActive(show); }

	public void ShowSettingsBtn(bool show) { settingsBtn.SetActive(show); }

	public void ShowProgressBtn(bool show) { progressBtn.SetActive(show); }
}
