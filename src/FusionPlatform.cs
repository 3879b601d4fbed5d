/*
 * Runs a fusion cauldron. The avatars in its slots are valued by rarity, and that total is divided
 * by the value of the rarity one step above the rarest avatar to give a success chance. Fuse
 * either pays for a rarity-based store product through the avatar inventory's cart (Transaction)
 * or, on a free fuse, skips payment. Merger then plays the animations, waits for FuseDone, and on
 * success replaces every slot avatar with one random avatar of the target rarity. The slot
 * contents, successProb, mostRareAv and avatarCounter are shared state recomputed after each
 * change, and a persisted memento counts successes so that the first autoSuccessFuses always
 * succeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public class FusionPlatform : Singleton<FusionPlatform> {
	private const int AVATARS_REQUIERED = 4;
	private const float DELAY_SHOW = 0.35f;

	/// <summary>
	/// Number of successful fuses that are forced to succeed whatever the dice say.
	/// </summary>
	[GameDesignParam("FUSION")] private static int autoSuccessFuses = 10;

	[GameDesignParam("FUSION")] private static float successPercentageBasis = 1;

	[GameDesignParam("FUSION")] private static float basicRankValue = 1;
	[GameDesignParam("FUSION")] private static float commonRankValue = 5.5f;
	[GameDesignParam("FUSION")] private static float rareRankValue = 25;
	[GameDesignParam("FUSION")] private static float epicRankValue = 150;

	/// <summary>
	/// A Legendary placed as material adds this value instead of legendaryRankValue, which is used
	/// only as a target.
	/// </summary>
	[GameDesignParam("FUSION")] private static float legendaryAsFusionMaterialValue = 288.5f;
	[GameDesignParam("FUSION")] private static float legendaryRankValue = 1154;

	[SerializeField] private Animator cauldronAnimator;
	[SerializeField] private Animator backgroundAnimator;

	[SerializeField] private GameObject avatarInventoryPrefab;
	[SerializeField] private Transform newAvatarStarterPos;
	[SerializeField] private SpriteRenderer overlay;
	[SerializeField] private Color overlayColor;
	[SerializeField] private Transform storageVaseRefPos;

	[SerializeField] private ScreenCanvas fusioningScreenPrefab;
	[SerializeField] private ScreenCanvas storeScreenPrefab;

	private AvatarInventory avatarInventory;


	private AvatarSlot[] avSlots;
	public AvatarSlot[] Slots {
		get { return avSlots; }
	}

	/// <summary>
	/// Stays -1 while no slot holds an avatar; otherwise it lies between 0 and
	/// successPercentageBasis.
	/// </summary>
	private float successProb;
	private Avatar.AvatarRarity successAvatarRarity;
	private Avatar mostRareAv;
	private int avatarCounter;

	private ShowAvCloud showAvCloud;

	private const string SAVE_KEY = "FusionPlatformMemento";
	private const int SAVE_VERSION = 1;

	[HideInInspector] public Memento memento;

	public bool IsVisible { get; private set; }

	static int fuseHash = Animator.StringToHash("Fuse");
	static int fuseFailHash = Animator.StringToHash("FuseFail");
	static int fuseFailRdyHash = Animator.StringToHash("FuseFailRdy");
	static int cauldronFuseSuccessHash = Animator.StringToHash("Success");

	[System.Serializable]
	public class Memento {
		public int fusedAvatars = 0;
	}

	private Transaction transaction;
	private Merger merger;

	/// <summary>
	/// A static constructor runs once before the type is first used, so the GameDesignParam fields
	/// are processed before any fusion math reads them.
	/// </summary>
	static FusionPlatform() {
		RemoteGameDesign.ProcessStaticParams(typeof(FusionPlatform));
	}

	protected override void Awake() {
		base.Awake();
		avSlots = GetComponentsInChildren<AvatarSlot>(true);
		transaction = new Transaction(this);
		merger = new Merger(this);
	}

	/// <summary>
	/// memento stays null until this finishes, and Merger.StartFusion reads it.
	/// </summary>
	IEnumerator LoadStateFromStorage() {
		yield return  Services.WaitForInit();
		IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
		// A missing key or a stored version other than SAVE_VERSION discards the old data and
		// registers a fresh memento, so the fuse count restarts at 0.
		if(!storage.HasKey(SAVE_KEY) || storage.GetKeyVersion(SAVE_KEY) != SAVE_VERSION) {
			memento = new Memento();
			storage.Register(SAVE_KEY, memento, SAVE_VERSION);
			yield break;
		}
		memento = storage.Load<Memento>(SAVE_KEY);
	}

	private void Start() {
		StartCoroutine(LoadStateFromStorage());

		GameEventDispatcher.OnAvatarSwapped += OnAvatarSwapped;
	}

	protected override void OnDestroy() {
		GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;
		base.OnDestroy();
	}

	public void Show() {
		StartCoroutine(DelayedShow());
	}

	private IEnumerator DelayedShow() {
		yield return new WaitForUnscaledSeconds(DELAY_SHOW);
		CreateAvatarInventory(overrideExisting: true);
		IsVisible = true;
	}

	/// <summary>
	/// With overrideExisting false, a live inventory is kept; with true, it is closed and a new one
	/// is deployed.
	/// </summary>
	private void CreateAvatarInventory(bool overrideExisting = false) {
		if (avatarInventory != null && !avatarInventory.Equals(null)) {
			if (!overrideExisting)
				return;

			avatarInventory.Close();
			avatarInventory = null;
		}

		DeployAvatarInventory();
	}

	private void DeployAvatarInventory() {
		ShoppingCart.interactiveCurrency = true;
		avatarInventory = Instantiate(avatarInventoryPrefab).GetComponent<AvatarInventory>();
		avatarInventory.transform.SetParent(transform, false);
		avatarInventory.transform.localPosition = new Vector3(0, 8.77f, 0);
		avatarInventory.Deploy();
	}

	private void CloseAvatarInventory() {
		if (avatarInventory != null && !avatarInventory.Equals(null))
			avatarInventory.Close();
		avatarInventory = null;
	}

	public void Hide() {
		// Do not hide if store is open:
		if (ScreenCanvas.GetCurrentScreenCanvasPrefab() is StoreScreen) {
			return;
		}

		Clear();
		CloseAvatarInventory();

		IsVisible = false;
	}

	/// <summary>
	/// Both avatars lose the flag here, and the recalculation below sets it again only for avatars
	/// that are still in a slot.
	/// </summary>
	void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut) {
		if (!IsVisible)
			return;
		if (avatarIn != null)
			avatarIn.inFusionPlatform = false;
		if (avatarOut != null)
			avatarOut.inFusionPlatform = false;

		CalculateSuccessProbAndRarity();
	}

	public int CalculateCost(string currency, bool includeShoppingCart) {
		if (GoToFussionScreenButton.freeFuse)
			return 0;

		return transaction.CalculateCost(currency, includeShoppingCart);
	}

	/// <summary>
	/// Basic avatars count as Common both when ranking and when valuing.
	/// </summary>
	private void CalculateSuccessProbAndRarity() {
		// SUCCESS PROBABILITIES
		avatarCounter = 0;
		mostRareAv = null;
		Avatar.AvatarRarity mostRareRarity = Avatar.AvatarRarity.Common;
		for (int i = 0; i < avSlots.Length; ++i) {
			if (avSlots[i].Avatar == null)
				continue;

			// Mark the avatar as in the fusion platform so that it does not float
			avSlots[i].Avatar.inFusionPlatform = true;

			// Check rarity
			Avatar.AvatarRarity avatarRarity = avSlots[i].Avatar.settings.rarity;
			if(avSlots[i].Avatar.settings.rarity == Avatar.AvatarRarity.Basic)
				avatarRarity = Avatar.AvatarRarity.Common;
		
			if (mostRareAv == null || avatarRarity > mostRareRarity) {
				mostRareAv = avSlots[i].Avatar;
				mostRareRarity = avatarRarity;
			}
			avatarCounter++;
		}

		// With empty slots, the values reset here make FusionAvailable false.
		successProb = -1.0f;
		successAvatarRarity = Avatar.AvatarRarity.Basic;
		if (mostRareAv == null)
			return;

		successAvatarRarity = mostRareRarity;
		// Steps the target one rarity above the rarest material, clamped to the enum range 0..4.
		successAvatarRarity = (Avatar.AvatarRarity)Mathf.Clamp((int)successAvatarRarity + 1, 0, 4);

		// With the default values, a platform worth 22 against a target worth 25 gives 22 / 25 =
		// 0.88 × basis 1 = 0.88, and any total above the target value clamps to the basis.
		float platformTotalValue = CalculatePlatformTotalValue();
		successProb = platformTotalValue / GetRarityValue(GetSuccessAvatarRarity());
		successProb = successPercentageBasis * successProb;
		successProb = Mathf.Clamp(successProb, 0.0f, successPercentageBasis);
	}

	/// <summary>
	/// Recalculates first so the check and the price use the current slot contents.
	/// </summary>
	public void Fuse() {
		CalculateSuccessProbAndRarity();
		// A press while the last one's checkout or store is pending starts nothing more.
		if (!FusionAvailable() || transaction.transactionInProgress) {
			return;
		}

		// The free fuse is used up before the roll and skips the transaction entirely.
		if (GoToFussionScreenButton.freeFuse) {
			GoToFussionScreenButton.freeFuse = false;
			merger.StartFusion(RndFusion());
		} else {
			transaction.StartTransaction();
		}
	}

	/// <summary>
	/// Needs exactly AVATARS_REQUIERED filled slots and a positive chance.
	/// </summary>
	public bool FusionAvailable() {
		return mostRareAv != null && successProb > 0 && avatarCounter == AVATARS_REQUIERED;
	}

	public int getAvatarCount() {
		return avatarCounter;
	}

	public float GetSuccessProb() {
		return successProb;
	}

	public Avatar.AvatarRarity GetSuccessAvatarRarity() {
		return successAvatarRarity;
	}

	/// <summary>
	/// Avatars whose jar SKU is still in the unpaid cart are just removed from the cart list; the
	/// others go back to stock. Each cart entry covers only one avatar, so two avatars with the
	/// same SKU and one cart entry give one stock back.
	/// </summary>
	public void Clear() {
		// Clean platform avatars
		List<string> shoppingCartProducts = null;
		if (!Utils.IsOrEqualsNull(avatarInventory)) {
			shoppingCartProducts = avatarInventory.shoppingCart.GetProducts();
		}

		for (int i = 0; i < avSlots.Length; ++i) {
			if (avSlots[i].Avatar != null) {
				string sku = avSlots[i].Avatar.GetBlueJarSku();
				if (shoppingCartProducts != null && shoppingCartProducts.Contains(sku)) {
					shoppingCartProducts.Remove(sku);
				} else {
					// Avatars with a nonzero temporalStock get no stock back.
					if (avSlots[i].Avatar.settings.temporalStock == 0) {
						avSlots[i].Avatar.settings.stock += 1;
					}
				}
				Pool.Destroy(avSlots[i].Avatar.gameObject);
				avSlots[i].Avatar = null;
			}
		}

		if (!Utils.IsOrEqualsNull(avatarInventory)) {
			avatarInventory.CleanShoppingCart();
		}

		avatarCounter = 0;
		mostRareAv = null;
		successProb = -1.0f;
		successAvatarRarity = Avatar.AvatarRarity.Basic;
		ResetPriceIncrementFactors();
	}

	/// <summary>
	/// Returns true with probability successProb; a -1 chance never succeeds.
	/// </summary>
	public bool RndFusion() {
		return Random.value < successProb;
	}

	/// <summary>
	/// Completes Merger's wait loop and then refreshes the odds for the emptied or remaining slots.
	/// </summary>
	public void FuseDone() {
		merger.FusionAnimationReady();
		CalculateSuccessProbAndRarity();
	}

	public void AvatarStartFall(int index) {
		if (avSlots[index].Avatar != null && !avSlots[index].Avatar.Equals(null))
			avSlots[index].Avatar.animator.SetTrigger(fuseFailHash);
	}

	public void AvatarEndFall(int index) {
		if (avSlots[index].Avatar != null && !avSlots[index].Avatar.Equals(null))
			avSlots[index].Avatar.animator.SetTrigger(fuseFailRdyHash);
	}

	/// <summary>
	/// Tracks one paid fuse. transactionInProgress stays true from StartTransaction through any
	/// store detour until checkout succeeds or fails, or the store reports failure, which blocks
	/// repeated Fuse presses.
	/// </summary>
	private class Transaction {
		private FusionPlatform fusionPlatform;
		private string transactionSku;

		public bool transactionInProgress { get; private set; }

		public Transaction(FusionPlatform fusionPlatform) {
			this.fusionPlatform = fusionPlatform;
		}

		public void StartTransaction() {
			transactionInProgress = true;
			// Without enough money, CheckMoney opens the store and OnStoreReady later retries or
			// cancels.
			if (CheckMoney()) {
				fusionPlatform.avatarInventory.shoppingCart.AddProduct(fusionPlatform.GetFuseSKU());
				fusionPlatform.avatarInventory.CheckoutCart(FuseCheckout);
			}
		}

		private void CancelTransaction() {
			transactionInProgress = false;
		}

		private void SuccessTransaction(bool successFusion) {
			transactionInProgress = false;
			// Continue with fusion
			fusionPlatform.merger.StartFusion(successFusion);
		}

		/// <summary>
		/// Adds the fuse product's price, rounded, when it is listed in the requested currency,
		/// plus, on request, what the inventory cart holds in that currency. A rarity outside the
		/// four SKU cases adds no fuse price.
		/// </summary>
		public int CalculateCost(string currency, bool includeShoppingCart) {
			int cost = 0;
			if (!string.IsNullOrEmpty(fusionPlatform.GetFuseSKU())) {
				ProductListing pl = Services.GetInstance().GetStore().GetProductListing(fusionPlatform.GetFuseSKU());
				if (pl.currency == currency)
				{
					cost += Mathf.RoundToInt((float)pl.price);
				}
			}

			if (includeShoppingCart && fusionPlatform.avatarInventory != null && fusionPlatform.avatarInventory.shoppingCart != null) {
				cost += fusionPlatform.avatarInventory.shoppingCart.GetCurrency(currency);
			}

			return cost;
		}

		/// <summary>
		/// Any failed item cancels the whole fuse; only a clean checkout rolls the dice.
		/// </summary>
		private void FuseCheckout(MultiHashSet<string> succ, MultiHashSet<string> fail) {
			if (fail.Count > 0) {
				Log.e("Error on some transactions for fusing");
				CancelTransaction();
			} else {
				bool successFusion = fusionPlatform.RndFusion();
				SuccessTransaction(successFusion);
			}
		}

		/// <summary>
		/// Both currencies are checked against the total including the cart, and the store is
		/// opened with both amounts if either one falls short.
		/// </summary>
		private bool CheckMoney() {
			int gemsCost = CalculateCost("gems", includeShoppingCart: true);
			int coinsCost = CalculateCost("coins", includeShoppingCart: true);

			int vcCoinCount = Services.GetInstance().GetStore().GetVCCount("coins");
			int vcGemCount = Services.GetInstance().GetStore().GetVCCount("gems");
			if (gemsCost > vcGemCount || coinsCost > vcCoinCount) {
				// Not enough money. Start store with specific VC count:
				StoreScreen.GoToStoreScreen(coinsCost, gemsCost, OnStoreReady);
				return false;
			}

			return true;
		}

		void OnStoreReady(bool success) {
			if (success) {
				StartTransaction();
			} else {
				CancelTransaction();
			}
		}
	}

	/// <summary>
	/// Plays the fusion. StartFusion picks the outcome and starts a coroutine, and each path runs
	/// WaitForFusionAnimation, which holds until FuseDone clears waitingForAnimation.
	/// </summary>
	private class Merger {
		private FusionPlatform fusionPlatform;

		private bool waitingForAnimation;

		public Merger(FusionPlatform fusionPlatform) {
			this.fusionPlatform = fusionPlatform;
		}

		public void StartFusion(bool success) {
			// Any of the first autoSuccessFuses successes is forced, whatever was rolled.
			success |= fusionPlatform.memento.fusedAvatars < autoSuccessFuses;

			for (int i = 0; i < fusionPlatform.avSlots.Length; ++i) {
				if (!fusionPlatform.avSlots[i].IsFree()) {
					AvatarSettings.GetSettings(fusionPlatform.avSlots[i].Avatar.avatarPrefab).used = true;
				}
			}

			fusionPlatform.cauldronAnimator.SetBool(cauldronFuseSuccessHash, success);
			AkSoundEngine.PostEvent("sfx_fuse_start", fusionPlatform.gameObject);

			if (success) {
				// A random settings entry of the target rarity is unlocked and its stock raised;
				// if there are none, only an error is logged and no animation starts.
				AvatarSettings[] avatars = AvatarSettings.GetSettings(fusionPlatform.successAvatarRarity).ToArray();
				if (avatars.Length > 0) {
					AvatarSettings avSettings = avatars[Random.Range(0, avatars.Length)];
					Avatar newAvatar = avSettings.avatarPrefab;
					bool firstTime = !UnlockManager.Instance.IsAvatarUnlocked(avSettings);
					UnlockManager.Instance.UnlockAvatar(newAvatar);
					avSettings.stock += 1;
					fusionPlatform.StartCoroutine(FusionSuccess(newAvatar));
				} else {
					Log.e("Error: no avatars of the specified rarity");
				}
			} else {
				fusionPlatform.StartCoroutine(FusionFail());
			}
		}

		public void FusionAnimationReady() {
			waitingForAnimation = false;
		}

		/// <summary>
		/// Shows the fusing screen, fades the inventory out and fires the Fuse trigger on the
		/// cauldron, the background and each slot avatar.
		/// </summary>
		private void PreFuse() {
			ScreenCanvas.AddScreen(fusionPlatform.fusioningScreenPrefab);
			fusionPlatform.avatarInventory.FadeOut();

			fusionPlatform.cauldronAnimator.SetTrigger(fuseHash);
			fusionPlatform.backgroundAnimator.SetTrigger(fuseHash);

			for (int i = 0; i < fusionPlatform.avSlots.Length; ++i) {
				if (fusionPlatform.avSlots[i].Avatar != null)
					fusionPlatform.avSlots[i].Avatar.animator.SetTrigger(fuseHash);
			}
		}

		private IEnumerator FusionSuccess(Avatar avPrefab) {
			AkSoundEngine.PostEvent("sfx_fuse_success", fusionPlatform.gameObject);
			yield return fusionPlatform.StartCoroutine(WaitForFusionAnimation());

			// Only successes are counted, which is what the auto-success check compares against.
			++fusionPlatform.memento.fusedAvatars;

			GameEventDispatcher.FusionSuccess(avPrefab);

			// Kill all avatars:
			for (int i = 0; i < fusionPlatform.avSlots.Length; ++i) {
				// Slot avatars are destroyed at once, and the new avatar's cloud calls
				// RestoreFusionPlatform when it finishes.
				if (fusionPlatform.avSlots[i].Avatar == null)
					continue;
				fusionPlatform.KillAvatar(fusionPlatform.avSlots[i].Avatar, immediately: true);
				fusionPlatform.avSlots[i].Avatar = null;
			}

			fusionPlatform.showAvCloud = AvatarCloudFactory.Instance.CreateShowAvCloud(avPrefab, fusionPlatform.storageVaseRefPos.position, RestoreFusionPlatform, cascade: true);
			fusionPlatform.showAvCloud.transform.SetParent(fusionPlatform.newAvatarStarterPos.transform, false);

			InterpolationController.CreateInterpolation<ColorInterpolation>().Init(fusionPlatform.overlay, fusionPlatform.overlayColor, InterpolationFunctions.Linear, 0.4f, 0.0f);

			fusionPlatform.CalculateSuccessProbAndRarity();
		}

		/// <summary>
		/// On failure the avatars stay in their slots; the label shows for 3 unscaled seconds
		/// before the platform is restored.
		/// </summary>
		private IEnumerator FusionFail() {
			AkSoundEngine.PostEvent("sfx_fuse_fail", fusionPlatform.gameObject);
			yield return fusionPlatform.StartCoroutine(WaitForFusionAnimation());

			GameEventDispatcher.FusionFail();
			UIWidgetMaker.Instance.MakeFuseFailedLabel();
			yield return new WaitForUnscaledSeconds(3);

			RestoreFusionPlatform();
		}

		private IEnumerator WaitForFusionAnimation() {
			// The flag is set before PreFuse starts the animations, so a FuseDone that arrives
			// early is not lost.
			waitingForAnimation = true;
			PreFuse();
			fusionPlatform.CloseAvatarInventory();
			while (waitingForAnimation)
				yield return null;
		}

		/// <summary>
		/// Fades the overlay back to transparent, removes the fusing screen only if it is still on
		/// top, and rebuilds the inventory and vase prices.
		/// </summary>
		private void RestoreFusionPlatform() {
			Color c = fusionPlatform.overlayColor;
			c.a = 0;
			InterpolationController.CreateInterpolation<ColorInterpolation>().Init(fusionPlatform.overlay, c, InterpolationFunctions.Linear, 0.4f, 0.0f);
			if (ScreenCanvas.GetCurrentScreenCanvasPrefab() == fusionPlatform.fusioningScreenPrefab) {
				ScreenCanvas.RemoveScreen();
			}

			fusionPlatform.CreateAvatarInventory(overrideExisting: true);
			fusionPlatform.ResetPriceIncrementFactors();
			if (fusionPlatform.avatarInventory != null && !fusionPlatform.avatarInventory.Equals(null)) {
				fusionPlatform.avatarInventory.UpdateCloudsTags();
			}
		}
	}

	const string FUSION_VALUE_SKU_PATTERN = "boost.fusion_";
	const string COMMON_SKU = FUSION_VALUE_SKU_PATTERN + "common";
	const string RARE_SKU = FUSION_VALUE_SKU_PATTERN + "rare";
	const string EPIC_SKU = FUSION_VALUE_SKU_PATTERN + "epic";
	const string LEGENDARY_SKU = FUSION_VALUE_SKU_PATTERN + "legendary";
	/// <summary>
	/// Maps the target rarity to its fuse product SKU; any other rarity, Basic included, gets no
	/// SKU.
	/// </summary>
	string GetFuseSKU() {
		switch (GetSuccessAvatarRarity()) {
		case Avatar.AvatarRarity.Common:
			return COMMON_SKU;
		case Avatar.AvatarRarity.Rare:
			return RARE_SKU;
		case Avatar.AvatarRarity.Epic:
			return EPIC_SKU;
		case Avatar.AvatarRarity.Legendary:
			return LEGENDARY_SKU;
		}
		return string.Empty;
	}

	/// <summary>
	/// Example: three Commons and one Legendary give 3 × 5.5 + 288.5 = 305.
	/// </summary>
	private float CalculatePlatformTotalValue() {
		float result = 0;
		for (int i = 0; i < avSlots.Length; ++i) {
			if (avSlots[i].Avatar == null)
				continue;

			Avatar.AvatarRarity curRarity = avSlots[i].Avatar.settings.rarity;
			if(avSlots[i].Avatar.settings.rarity == Avatar.AvatarRarity.Basic)
				curRarity = Avatar.AvatarRarity.Common;

			if (curRarity != Avatar.AvatarRarity.Legendary)
				result += GetRarityValue(curRarity);
			else
				result += legendaryAsFusionMaterialValue;
		}
		return result;
	}

	/// <summary>
	/// A rarity outside these cases is worth 0.
	/// </summary>
	private float GetRarityValue(Avatar.AvatarRarity rarity) {
		switch (rarity) {
		case Avatar.AvatarRarity.Basic:
			return basicRankValue;
		case Avatar.AvatarRarity.Common:
			return commonRankValue;
		case Avatar.AvatarRarity.Rare:
			return rareRankValue;
		case Avatar.AvatarRarity.Epic:
			return epicRankValue;
		case Avatar.AvatarRarity.Legendary:
			return legendaryRankValue;
		}
		return 0;
	}

	/// <summary>
	/// immediately destroys the object at once; otherwise a killer cloud is created for the avatar.
	/// </summary>
	private void KillAvatar(Avatar av, bool immediately) {
		if (av == null || av.Equals(null))
			return;

		if (immediately) {
			Pool.Destroy(av.gameObject);
		} else {
			AvatarCloudFactory.Instance.CreateCloudAvatarKiller(av);
		}
	}

	/// <summary>
	/// Resets the store price factor of every avatar UnlockManager returns, then has each child
	/// vase recompute its price.
	/// </summary>
	void ResetPriceIncrementFactors() {
		// reset increment factors of previously "blocked" avatars
		foreach (Avatar av in UnlockManager.Instance.GetAvatars()) {
			Services.GetInstance().GetStore().ResetProductPriceFactor(av.GetBlueJarSku());
		}

		// refresh vase price
		BlueVaseAvatarCloud[] vases = GetComponentsInChildren<BlueVaseAvatarCloud>();
		foreach (BlueVaseAvatarCloud v in vases) v.UpdatePrice();
	}
}
