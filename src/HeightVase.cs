/*
 * Pays a set number of coins and gems when tapped, with animation, sound, pop effects and rising
 * currency labels. Awake hooks Open to OnClick, and OpenVase removes that hook, so the vase pays
 * once. OpenVase plays the open animation and waits. It then starts one AddCurrency coroutine per
 * positive reward, coins before gems. Each AddCurrency grants and saves the currency, then calls
 * SpawnIndicators for the label. The vase raises VaseOpened at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeightVase : Vase {
	public GameObject vaseObj;

	private const string PRIZE_VASE_COINS_SFX = "sfx_ui_prizejar_coins";
	private static int spitHash = Animator.StringToHash("Spit");

	private const float puffAnimationDelay = 0.2f;
	private const float preSpitDelay = 0.5f;
	private const float postOpenDelay = 1f;

	[SerializeField]
	private Vector3 labelScale;
	[SerializeField]
	private GameObject coinsPopEffect;
	[SerializeField]
	private GameObject gemsPopEffect;
	[SerializeField]
	private Transform rewardOrigin;

	[HideInInspector]
	public int coinsReward;
	[HideInInspector]
	public int gemsReward;

	protected override void Awake() {
		base.Awake();
		OnClick += Open;
		Singleton<TutorialHandManager>.Instance.EnableTapHeightRewardJar();
	}

	protected override string GetCurrency() { return "coins"; }

	public override bool CloudsVisibles() { return false; }

	/// <summary>
	/// Two empty sets reach the callback, so the caller sees no failed transactions.
	/// </summary>
	public override void Checkout(ShoppingCart.CheckoutCallback callback) {
		if(callback != null) {
			callback(new MultiHashSet<string>(), new MultiHashSet<string>());
		}
	}

	public override bool CanCheckout() {return true; }

	public override void Open () {
		Singleton<TutorialHandManager>.Instance.DisableTapHeightRewardJar();
		openCoroutine = StartCoroutine(OpenVase());
	}

	protected override IEnumerator OpenVase() {
		// Unhooking here stops further taps from starting a second payout.
		OnClick -= Open;
		AkSoundEngine.PostEvent("sfx_ui_prizejar_open", gameObject);
		++openings;

		animator.SetTrigger(openHash);
		animator.SetTrigger(stayOpenHash);
		yield return new WaitForSeconds(preSpitDelay);

		//Add coins first and then crystals on top
		if(coinsReward > 0)
			StartCoroutine(AddCurrency("coins", coinsReward));
		// Gems wait an extra second so their burst lands after the coins. With both rewards, coins
		// start at 0.5 s, gems at 1.5 s and VaseOpened fires at 2.5 s. With coins only, it fires
		// at 1.5 s.
		if(gemsReward > 0) {
			yield return new WaitForSeconds(postOpenDelay);
			StartCoroutine(AddCurrency("gems", gemsReward));
		}
		yield return new WaitForSeconds(postOpenDelay);

		GameEventDispatcher.VaseOpened(this);
	}

	private void SpawnIndicators(string currencyType, int quantity) {
		CurrencyLabel currencyLabel = 
				Singleton<UIWidgetMaker>.Instance.MakeCurrencyLabel(rewardOrigin).GetComponent<CurrencyLabel>();
		currencyLabel.SetUp(currencyType, quantity);
		// The label grows linearly to labelScale over 0.6 s. At the same time it rises 1.5 world
		// units above rewardOrigin, converted to canvas space, over 0.3 s.
		InterpolationController.CreateInterpolation<ScaleInterpolation>().Init(
			currencyLabel.transform,
			labelScale,
			InterpolationFunctions.Linear,
			0.6f
		);
		InterpolationController.CreateInterpolation<PositionInterpolation>().Init(
			currencyLabel.transform, 
			Utils.WorldToCanvas(rewardOrigin.position, Singleton<UIWidgetMaker>.Instance.canvas),
			Utils.WorldToCanvas(rewardOrigin.position + new Vector3(0, 1.5f, 0), Singleton<UIWidgetMaker>.Instance.canvas), 
			InterpolationFunctions.EaseOutQuad, 
			0.3f
		);
	}

	private IEnumerator AddCurrency(string currency, int quantity) {
		animator.SetTrigger(spitHash);
		yield return new WaitForSeconds(puffAnimationDelay);

		GameObject effect = null;
		// Any currency other than "coins" is paid as gems.
		if(currency == "coins") {
			Singleton<CoinGiver>.Instance.GiveCoins(quantity);
			effect = Pool.Instantiate(coinsPopEffect);
			AkSoundEngine.PostEvent(PRIZE_VASE_COINS_SFX, gameObject);
		} else {
			Singleton<CoinGiver>.Instance.GiveGems(quantity);
			effect = Pool.Instantiate(gemsPopEffect);
			AkSoundEngine.PostEvent("sfx_ui_prizejar_gems", gameObject);
		}
		SpawnIndicators(currency, quantity);
		// The balance is saved right after each grant, so coins and gems are stored separately.
		Singleton<CoinGiver>.Instance.SaveCurrencyToStore();

		effect.transform.position = rewardOrigin.position;
	}
}
