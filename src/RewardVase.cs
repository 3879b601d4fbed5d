/*
 * Runs a reward jar: a vase that needs no purchase once its store timer has finished. Opening it
 * grants coins, gems and a set of avatars chosen by jar level, then plays the rewards out one per
 * tap. Start builds the reward tables and wires clicks: while the timer is waiting a click only
 * highlights the jar, otherwise it opens. OpenVase grants everything at once through GiveReward
 * and queues the rewards; each tap on the overlay button then runs PuffVase, which shows the next
 * queued reward or, once the queue is empty, hands the avatar clouds to a storage vase and removes
 * this jar. The blockTap flag keeps taps from overlapping these animations, and Update keeps the
 * tag's countdown or its open-now text current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TaldeDex;
using UnityEngine;

public class RewardVase : Vase {

	/// <summary>
	/// Numero de Recompensas de avatares siempre
	/// </summary>
	[GameDesignParam("STORE")]
	static int rewardAvatarAmount = 4;
	/// <summary>
	/// Probabilidad de Recompensas de avatares de calidad Legendary de la Reward Jar 3
	/// </summary>
	[GameDesignParam("STORE")]
	static float legendaryChanceRewardJar3 = 0.05f;
	/// <summary>
	/// Probabilidad de Recompensas de avatares de calidad Legendary de la Reward Jar 4
	/// </summary>
	[GameDesignParam("STORE")]
	static float legendaryChanceRewardJar4 = 0.1f;

	/// <summary>
	/// Recompensa de monedas cuando esta en el primer nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int coinRewardFirst = 100;
	/// <summary>
	/// Recompensa de monedas cuando esta en el segundo nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int coinRewardSecond = 500;
	/// <summary>
	/// Recompensa de monedas cuando esta en el tercer nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int coinRewardThird = 1000;
	/// <summary>
	/// Recompensa de monedas cuando esta en el cuarto nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int coinRewardFourth = 3000;
	/// <summary>
	/// Recompensa de diamantes cuando esta en el primer nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int gemRewardFirst = 5;
	/// <summary>
	/// Recompensa de diamantes cuando esta en el segundo nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int gemRewardSecond = 10;
	/// <summary>
	/// Recompensa de diamantes cuando esta en el tercer nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int gemRewardThird = 15;
	/// <summary>
	/// Recompensa de diamantes cuando esta en el cuarto nivel de dificultad
	/// </summary>
	[GameDesignParam("GAME")]
	static int gemRewardFourth = 20;

	#region public vars

	public GameObject vaseObj;
	public GameObject appearAnimation;

	/// <summary>
	/// Seconds waited after the spit trigger before a reward is dequeued, and before
	/// CloseAndDestroyVase spawns the storage vase.
	/// </summary>
	private const float puffAnimationDelay = 0.2f;
	/// <summary>
	/// Extra wait after a coin or gem reward before taps are accepted again; avatar rewards skip
	/// it.
	/// </summary>
	private const float puffAnimationCurrencyDelay = 0.7f;
	private const float bringToFrontDelay = 1.0f;
	/// <summary>
	/// While true, OnTapAfterOpen ignores taps. OpenVase clears it after one second and
	/// ShowNextReward clears it when it ends; nothing clears it after the final close, so later
	/// taps do nothing.
	/// </summary>
	private bool blockTap = false;
	#endregion

	#region private vars
	/// <summary>
	/// Rarity tints; Start packs these five into avatarColors in basic, common, rare, epic,
	/// legendary order.
	/// </summary>
	[SerializeField]
	private Color basicColor = Color.white;
	[SerializeField]
	private Color commonColor = Color.white;
	[SerializeField]
	private Color rareColor = Color.white;
	[SerializeField]
	private Color epicColor = Color.white;
	[SerializeField]
	private Color legendaryColor = Color.white;
	[SerializeField]
	private GameObject gemsPopEffect;
	[SerializeField]
	private GameObject coinsPopEffect;
	/// <summary>
	/// World point where coin and gem effects, currency labels and new avatar clouds appear.
	/// </summary>
	[SerializeField]
	private Transform rewardOrigin;
	[SerializeField]
	private Transform avatarFrontPosition;
	[SerializeField]
	private Transform rewardLabelOrigin;
	/// <summary>
	/// Each child of this prefab's instance becomes one target slot for an avatar cloud.
	/// </summary>
	[SerializeField]
	private GameObject rewardSlotsPrefab;
	[SerializeField]
	private RewardAvatarCloud cloudPrefab;
	[SerializeField]
	private ScreenCanvas highlightScreen;
	/// <summary>
	/// Pooled info label made by HighlightON; OnDestroy returns it to the pool.
	/// </summary>
	private RewardVaseInfo rewardInfo;
	private GameObject rewardSlotsParent;
	private AvatarRewardStatsUI rewardAvatarUI;
	/// <summary>
	/// Button made in OpenVase whose taps call OnTapAfterOpen; CloseAndDestroyVase destroys it.
	/// </summary>
	private GameObject openButton;
	/// <summary>
	/// Cloud of the avatar on show now; PuffVase releases it on the next tap.
	/// </summary>
	private RewardAvatarCloud cloud;
	private bool highlight = false;

	public System.Action finishOpening;

	/// <summary>
	/// Indexed by a rarity's integer value in GetRarityColor, so its order must follow that enum's
	/// order.
	/// </summary>
	private Color[] avatarColors;

	/// <summary>
	/// Filled by GiveReward in order coins, gems, avatars and drained one entry per tap by
	/// ShowNextReward.
	/// </summary>
	private Queue<Reward> rewardsToShow = new Queue<Reward>();

	/// <summary>
	/// Index into the reward tables and into jarCharacterSet's rows, so it must stay between 0 and
	/// 3.
	/// </summary>
	public int jarLevel;
	private Transform[] rewardSlots;
	/// <summary>
	/// Every avatar cloud spawned, passed to the storage vase at the end.
	/// </summary>
	private List<GameObject> clouds = new List<GameObject>();

	public IGameTimer rewardTimer;
	private bool updateTimer = true;

	/// <summary>
	/// Cached after the first lookup, so a later jarLevel change does not refresh it.
	/// </summary>
	private string vaseCurrency = string.Empty;
	#endregion
	#region debug vars
	/// <summary>
	/// One row per jar level and one column per avatar index in GiveReward. For example, level 1
	/// yields three Common and one Rare; an Epic entry may be upgraded to Legendary by GetAvatar.
	/// </summary>
	Avatar.AvatarRarity[,] jarCharacterSet = new Avatar.AvatarRarity[4, 4] {
		{ Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Common },
		{ Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Rare },
		{ Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Epic },
		{ Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Epic }
	};
	#endregion
	private const string TIME_FORMAT = "{0:00}:{1:00}:{2:00}";
	private static int spitHash = Animator.StringToHash("Spit");

	private StringBuilder timerSB = new StringBuilder();

	const string GIFT_FORMAT = "+{0}";

	const string OPEN_NOW = "OPEN_NOW";

	const string REWARD_OPEN_SFX = "sfx_ui_rewardjar_open";
	const string REWARD_COINS_SFX = "sfx_ui_rewardjar_coins";
	const string REWARD_BLUECOINS_SFX = "sfx_ui_rewardjar_gems";
	const string REWARD_AVATAR_SFX = "sfx_ui_rewardjar_char";

	/// <summary>
	/// Marker base for queued rewards; ShowNextReward picks the effect by the runtime subtype.
	/// </summary>
	public abstract class Reward { }

	public class CoinsReward : Reward {
		public int amount;

		public CoinsReward( int amount ) {
			this.amount = amount;
		}
	}

	public class GemsReward : Reward {
		public int amount;

		public GemsReward(int amount) {
			this.amount = amount;
		}
	}

	public class AvatarReward : Reward {
		public Avatar avatar;
		/// <summary>
		/// Loop index the avatar had in GiveReward, used as its slot index in rewardSlots.
		/// </summary>
		public int    accumulated;

		public AvatarReward( Avatar avatar, int accumulated ) {
			this.avatar      = avatar;
			this.accumulated = accumulated;
		}
	}

	static int[] coinRewards = null;
	static int[] gemRewards  = null;

	/// <summary>
	/// The field initializers above run first, so their values stand as defaults until
	/// ProcessStaticParams handles this type.
	/// </summary>
	static RewardVase() {
		RemoteGameDesign.ProcessStaticParams( typeof(RewardVase) );
	}

	/// <summary>
	/// SetTimer runs first because Init and RegisterEvents both read rewardTimer.
	/// </summary>
	protected override void Start() {
		SetTimer();
		canClickOnOverlay = true;
		if ( GameManager.Instance.gameState is ContinueState || Singleton<GameManager>.Instance.gameState.IsPlaying() ) {
			Init();
			RegisterEvents();
		} 
		// Built on every path, even when Init was skipped, so GetRarityColor always has its table.
		avatarColors = new Color[] {
			basicColor,
			commonColor,
			rareColor,
			epicColor,
			legendaryColor
		};
	}

	public void Init() {
		// The base Start runs only here, so a jar outside these states never gets it.
		base.Start();
		SetupRewards();
		rewardSlotsParent = Instantiate( rewardSlotsPrefab );
		rewardSlotsParent.transform.SetParent( transform, false );		
		rewardSlots = new Transform[ rewardSlotsParent.transform.childCount ];
		vaseTag.SetPriceTextOnly( Services.GetInstance().GetI18NSupport().LocalizeString( OPEN_NOW ) );
		// Countdown updates in Update only while the timer is still waiting at this point.
		updateTimer = rewardTimer.IsWaitting();
		for ( int i = 0; i < rewardSlots.Length; ++i ) {
			rewardSlots[i] = rewardSlotsParent.transform.GetChild( i );
		}
		// Shuffling spreads successive avatar clouds over random slots instead of the prefab's
		// child order.
		Utils.KnuthShuffle( rewardSlots );
	}

	/// <summary>
	/// A waiting jar first answers a click with HighlightON, which then swaps in Open for the next
	/// click.
	/// </summary>
	public void RegisterEvents() {
		if ( rewardTimer.IsWaitting() ) {
			OnClick += HighlightON;
		} else {
			OnClick += Open;
		}
	}

	/// <summary>
	/// The null check fills the shared per-level tables once for all instances; the level-0 entry
	/// holds the first design value.
	/// </summary>
	private static void SetupRewards() {
		if ( coinRewards == null ) {
			coinRewards    = new int[4];
			coinRewards[0] = coinRewardFirst;
			coinRewards[1] = coinRewardSecond;
			coinRewards[2] = coinRewardThird;
			coinRewards[3] = coinRewardFourth;
			gemRewards     = new int[4];
			gemRewards[0]  = gemRewardFirst;
			gemRewards[1]  = gemRewardSecond;
			gemRewards[2]  = gemRewardThird;
			gemRewards[3]  = gemRewardFourth;
		}	
	}

	/// <summary>
	/// Reads the listing for the SKU at jarLevel, so skus must have an entry for that index.
	/// </summary>
	protected override string GetCurrency() {
		if ( string.IsNullOrEmpty( vaseCurrency ) ) {
			vaseCurrency = Services.GetInstance().GetStore().GetProductListing( skus[jarLevel] ).currency;
		}
		
		return vaseCurrency;
	}

	public override string GetCurrentSku() {
		return skus[jarLevel];
	}
	
	/// <summary>
	/// Shows the highlighted view: hides prices and the panel, pushes highlightScreen, and lets an
	/// overlay tap call HighlightOff. The info label shows this level's coin and gem amounts and
	/// the avatar count.
	/// </summary>
	protected void HighlightON() {
		
		if ( ! CanBeClicked() ) {
			return;
		}
		
		highlight = true;
		// Swaps handlers so the next click on the jar calls Open instead of highlighting again.
		OnClick -= HighlightON;
		OnClick += Open;
		genie.vases.SetPricesActive( false );
		ShowVaseTag( true );
		vaseTag.Highlight( true );
		GenieUIPanel.CurrentPanel.gameObject.SetActive( false );
		ScreenCanvas.AddScreen( highlightScreen );
		Singleton<OverlayScreen>.Instance.Add( gameObject );
		Singleton<OverlayScreen>.Instance.OnClick = HighlightOff;
		rewardInfo = Singleton<UIWidgetMaker>.Instance.MakeRewardInfoLabel( rewardLabelOrigin ).GetComponent<RewardVaseInfo>();
		rewardInfo.Setup( jarLevel, coinRewards[jarLevel], gemRewards[jarLevel], rewardAvatarAmount );
 	}

	/// <summary>
	/// Undoes HighlightON; a still-waiting timer puts HighlightON back as the click handler.
	/// </summary>
	protected void HighlightOff() {
		highlight = false;
		if ( rewardTimer.IsWaitting() ) {
			OnClick -= Open;
			OnClick += HighlightON;
		} else {
			OnClick += Open;
		}
		GenieUIPanel.CurrentPanel.gameObject.SetActive( true );
		Singleton<OverlayScreen>.Instance.OnClick = null;
		genie.vases.SetPricesActive( true );
		vaseTag.Highlight( false );
		ScreenCanvas.RemoveScreen();

		if ( rewardInfo != null ) {
			rewardInfo.TurnOff();
		}

		Singleton<OverlayScreen>.Instance.PrematureRemove( gameObject );
    }

	/// <summary>
	/// Starts only after any screen transition, so its own screen push does not collide with one in
	/// progress.
	/// </summary>
	protected override IEnumerator OpenVase() {
		while ( ScreenCanvas.InTransition() ) {
			yield return null;
		}
		// Records whether the jar was opened from the highlighted view, before HighlightOff clears it.
		bool locked = highlight;
		if ( highlight ) {
			HighlightOff();
		}
		// True when opened from the continue state; it is passed on with the open event.
		bool inMainMenu = GameManager.Instance.gameState is ContinueState;
		if ( ! highlight ) {
			// Pushes highlightScreen for the opening sequence; the storage vase's completion
			// callback pops it.
			ScreenCanvas.AddScreen( highlightScreen );
		} else {
			highlight = false;
		}


		// Removing Open keeps further clicks on the jar from starting a second opening.
		OnClick -= Open;
		openings++;
		blockTap  = true;
		if ( rewardInfo != null ) {
			rewardInfo.TurnOff();
		}
		Singleton<OverlayScreen>.Instance.Add( gameObject );
		vaseTag.gameObject.SetActive( false );
		genie.vases.BringVaseToFront( this );
		genie.vases.SetPricesActive( false );
		genie.ClearDialog();

		// Both triggers are set together, leaving the animator to go from opening straight into
		// its open state.
		animator.SetTrigger( openHash );
		animator.SetTrigger( stayOpenHash );

		GameManager.Instance.rewardAvailable = false;
		GameEventDispatcher.VaseOpened( this );
		GameEventDispatcher.OpenRewardVase( this, locked, inMainMenu );

		Singleton<UIWidgetMaker>.Instance.LockScreen( true );
		openButton = Singleton<UIWidgetMaker>.Instance.MakeOverButton( OnTapAfterOpen );

		AkSoundEngine.PostEvent( REWARD_OPEN_SFX, gameObject );

		// Coins, gems and avatar stock are granted here, before any of them is shown.
		rewardsToShow = GiveReward();

		// Taps stay blocked for one second while the opening animation plays.
		yield return new WaitForSeconds( 1f );
		blockTap = false;
		UpdatePrice();
		
		Singleton<TutorialHandManager>.Instance.EnableTapToGetReward();
	}

    protected override void OnDestroy() {
		base.OnDestroy();
		if ( rewardInfo != null ) {
			Pool.Destroy( rewardInfo.gameObject );
		}
		// A jar destroyed while highlighted still owns a pushed screen, so it pops it here.
		if ( highlight ) {
			ScreenCanvas.RemoveScreen();
		}
	}

	/// <summary>
	/// Sets blockTap before starting PuffVase so a second tap in the same moment cannot start
	/// another.
	/// </summary>
	private void OnTapAfterOpen() {
		if ( ! blockTap ) {
			blockTap = true;
			StartCoroutine( PuffVase() );
		}
	}

	IEnumerator PuffVase() {
		
		Singleton<TutorialHandManager>.Instance.DisableTapToGetReward();
		// Passing true keeps the slots' world positions while they move under the genie.
		rewardSlotsParent.transform.SetParent( genie.transform, true );
		// Before the next reward, the previous cloud is freed to follow its slot and its stats
		// panel is closed.
		if ( cloud != null ) {
			// Unclamp the cloud bounds. 
			cloud.smoothFollow.enabled = true;
			cloud.sparks.Stop();
			rewardAvatarUI.Exit();
		}

		if ( rewardsToShow.Count == 0 ) { //end of the sequence.
			yield return StartCoroutine( CloseAndDestroyVase() );
		} else {
			yield return StartCoroutine( ShowNextReward() );
		}
	}

	/// <summary>
	/// Runs once the queue is empty: the jar leaves the genie's list and a storage vase collects
	/// the clouds.
	/// </summary>
	IEnumerator CloseAndDestroyVase() {
		genie.vases.RemoveVase( this );
		Pool.Destroy( openButton );
		yield return new WaitForSeconds( puffAnimationDelay );
		GameObject storageVaseGO = Instantiate( Singleton<GameManager>.Instance.genieReferences.storageVasePrefab );
		Singleton<OverlayScreen>.Instance.Add( storageVaseGO );
		storageVaseGO.transform.position = Singleton<GameManager>.Instance.continueReferences.storageVaseReference.position;
		// Starts at the continue-screen reference, then moves to the genie reference in the
		// vase-opened and genie states.
		if ( GameManager.Instance.gameState is VaseOpenedState || GameManager.Instance.gameState is GenieState ) {
			storageVaseGO.transform.position = Singleton<GameManager>.Instance.genieReferences.storageVaseReference.position;
		}

		StorageVase vase = storageVaseGO.GetComponent<StorageVase>();
		// The callback runs when the storage vase has stored the clouds; it restores the panel,
		// pops the screen and signals finishOpening.
		vase.Store( clouds, delegate {
			genie.vases.AddGhostVase();
			ScreenCanvas.RemoveScreen();
			GenieUIPanel.CurrentPanel.gameObject.SetActive( true );
			if ( finishOpening != null ) {
				finishOpening();
			}
		});
	}

	IEnumerator ShowNextReward() {
		
		animator.SetTrigger( spitHash );

		yield return new WaitForSeconds( puffAnimationDelay );

		// Called only when PuffVase saw a non-empty queue, so Dequeue does not throw here.
		Reward currReward = rewardsToShow.Dequeue();

		if ( currReward is CoinsReward ) {
			int amount = ((CoinsReward)currReward).amount;
			GameObject coinsEffect = Pool.Instantiate( coinsPopEffect );
			Singleton<OverlayScreen>.Instance.Add( coinsEffect );
			coinsEffect.transform.position = rewardOrigin.position;
			SpawnIndicators( "coins", amount );
			AkSoundEngine.PostEvent( REWARD_COINS_SFX, gameObject );
			yield return new WaitForSeconds( puffAnimationCurrencyDelay );
		} else if ( currReward is GemsReward ) {
			int amount = ((GemsReward)currReward).amount;
			GameObject gemsEffect = Pool.Instantiate( gemsPopEffect );
			Singleton<OverlayScreen>.Instance.Add( gemsEffect );
			gemsEffect.transform.position = rewardOrigin.position;
			SpawnIndicators( "gems", amount );
			AkSoundEngine.PostEvent( REWARD_BLUECOINS_SFX, gameObject );
			yield return new WaitForSeconds( puffAnimationCurrencyDelay );
		} else if ( currReward is AvatarReward ) {
			Avatar avatar = ((AvatarReward)currReward).avatar;
			int accumulated = ((AvatarReward)currReward).accumulated;
			SpawnRewardAvCloud( avatar, accumulated );
			AkSoundEngine.PostEvent( REWARD_AVATAR_SFX, gameObject );
		}

		// Reached for every reward type, including an avatar reward whose avatar was null.
		blockTap = false;
		Singleton<TutorialHandManager>.Instance.EnableTapToGetReward();
	}

	/// <summary>
	/// Unlocks the avatar and spawns its cloud at rewardOrigin, bound to a slot and tinted by
	/// rarity. The cloud then glides to avatarFrontPosition over one second.
	/// </summary>
	private void SpawnRewardAvCloud( Avatar avatar, int accumulatedAvatars ) {
		if ( avatar == null )  {
			return;
		}
		Color color = GetRarityColor( AvatarSettings.GetSettings( avatar ).rarity );
		Singleton<UnlockManager>.Instance.UnlockAvatar( avatar );
		cloud = Instantiate( cloudPrefab );
		cloud.SetAvatarPrefab( avatar ); 
		cloud.transform.position = rewardOrigin.position;
		// rewardSlots must hold more entries than the highest avatar index: with four avatars it
		// needs at least four slots.
		cloud.Generate( rewardSlots[accumulatedAvatars], color, genie.transform.parent );
		// Follow stays off while the cloud is shown in front; PuffVase turns it back on on the
		// next tap.
		cloud.smoothFollow.enabled = false;
		ParticleSystem.MainModule main = cloud.sparks.main; 
		main.startColor = color;
		clouds.Add( cloud.gameObject );
		Singleton<OverlayScreen>.Instance.Add( cloud.gameObject );
		rewardAvatarUI = Singleton<UIWidgetMaker>.Instance.MakeRewardAvatarUI( AvatarSettings.GetSettings( avatar ), cloud, color ).GetComponent<AvatarRewardStatsUI>();
		InterpolationController.CreateInterpolation<PositionInterpolation>().Init( cloud.transform, avatarFrontPosition.position, InterpolationFunctions.EaseOutExpo, 1f );
	}

    /// <summary>
    /// Grants this level's coins and gems, skipping zero amounts, then rolls one avatar per index
    /// and raises its stock. Every grant is queued for display, and the store is saved only if
    /// currency was given.
    /// </summary>
    private Queue<Reward> GiveReward()
    {
		Queue<Reward> rewards = new Queue<Reward>();

		int coins = coinRewards[ jarLevel ];
		int gems  =  gemRewards[ jarLevel ];

		if ( coins > 0 ) {
			Singleton<CoinGiver>.Instance.GiveCoins( coins );
			rewards.Enqueue( new CoinsReward( coins ) );
		}
		if ( gems > 0 ) {
			Singleton<CoinGiver>.Instance.GiveGems( gems, true );
			rewards.Enqueue( new GemsReward( gems ) );
		}
		for ( int i = 0; i < rewardAvatarAmount; ++i ) {
			// The available list is fetched again on each pass, after the previous pass raised a
			// stock.
			Avatar[] avatars = Singleton<UnlockManager>.Instance.GetAvailableAvatars().ToArray();
			// Index i must stay below 4, the width of jarCharacterSet, which bounds
			// rewardAvatarAmount.
			Avatar avatar = GetAvatar( avatars, jarCharacterSet[ jarLevel, i ] );
			if ( avatar != null ) {
				AvatarSettings settings = AvatarSettings.GetSettings(avatar);
				settings.stock++;
				// A null avatar is skipped without enqueueing, but the next one keeps its own
				// index, so that slot stays empty.
				rewards.Enqueue( new AvatarReward( avatar, accumulated: i ) );
			}
		}
		if ( coins > 0 || gems > 0 ) {
			Singleton<CoinGiver>.Instance.SaveCurrencyToStore();
		}

		return rewards;
	}

	public void SetTimer() {
		// Builds the timer key from the level, for example "reward2" for level 2; it is read once
		// in Start, so call SetJarLevel before Start.
		rewardTimer = TaldeDex.Services.GetInstance().GetStore().GetTimer( string.Format( "reward{0}", jarLevel ) );
	}

	public override bool CloudsVisibles() {
		return false;
	}

	/// <summary>
	/// Buys nothing and reports empty success and failure sets at once.
	/// </summary>
	public override void Checkout( ShoppingCart.CheckoutCallback callback ) {
		if ( callback != null ) {
			callback( new MultiHashSet<string>(), new MultiHashSet<string>() );
		}
	}
	
	/// <summary>
	/// While waiting, refreshes price and countdown every frame; when the timer stops waiting,
	/// hides the countdown and stops polling it for good.
	/// </summary>
	private void Update() {
		if ( updateTimer ) {
			if ( rewardTimer.IsWaitting() ) {
				UpdatePrice();
				UpdateTimers();
			} else {
				if( vaseTag != null ){
					vaseTag.HideTimer();
				}
				updateTimer = false;
			}
		} else {
			if( vaseTag != null ){
				vaseTag.SetPriceTextOnly( Services.GetInstance().GetI18NSupport().LocalizeString( OPEN_NOW ) );
			}
			// A jar still highlighted when its timer finishes is closed as soon as no screen
			// transition is running.
			if ( highlight && !ScreenCanvas.InTransition() ) {
				HighlightOff();
			}
		}
	}

	public override bool CanCheckout() {
		return true;
	}

	void UpdateTimers() {
		if ( ! showVaseTag ) {
			return;
		}
		System.TimeSpan time = rewardTimer.RemainingTime();
		// Clears and reuses the same StringBuilder each frame instead of building a new one.
		timerSB.Remove( 0, timerSB.Length );
		Utils.AddTimeToStringBuilder( ref timerSB, time.Hours, time.Minutes, time.Seconds );
		vaseTag.SetTimer( timerSB.ToString() );
	}

	public void SetJarLevel( int level ) {
		jarLevel = level;
	}

	/// <summary>
	/// Only an Epic entry can be upgraded, using one roll for the third and fourth jars. For
	/// example, on level 3 a roll of 0.08 is within 0.1 and gives a Legendary avatar, while on
	/// level 0 or 1 an Epic stays Epic.
	/// </summary>
	private Avatar GetAvatar( Avatar[] avatars, Avatar.AvatarRarity rarity ) {
		if ( rarity == Avatar.AvatarRarity.Epic ) {
			float randomChance = Random.value;
			if ( jarLevel == 2 && legendaryChanceRewardJar3 >= randomChance ) {
				return Utils.GetRandomAvatarOfRarity( avatars, Avatar.AvatarRarity.Legendary );
			}
			if ( jarLevel == 3 && legendaryChanceRewardJar4 >= randomChance ) {
				return Utils.GetRandomAvatarOfRarity( avatars, Avatar.AvatarRarity.Legendary );
			}
		}
		return Utils.GetRandomAvatarOfRarity( avatars, rarity );
	}

	private void SpawnIndicators( string currencyType, int quantity ) {
		CurrencyLabel label = Singleton<UIWidgetMaker>.Instance.MakeCurrencyLabel( rewardOrigin ).GetComponent<CurrencyLabel>();
		label.SetUp( currencyType, quantity );
		// Over 0.3 seconds the label scales to full size and rises 2.5 world units above
		// rewardOrigin, both converted to canvas space.
		InterpolationController.CreateInterpolation<ScaleInterpolation>().Init( label.transform, Vector3.one, InterpolationFunctions.Linear, duration: 0.3f );
		InterpolationController.CreateInterpolation<PositionInterpolation>().Init( label.transform, Utils.WorldToCanvas( rewardOrigin.position, Singleton<UIWidgetMaker>.Instance.canvas ), Utils.WorldToCanvas( rewardOrigin.position + new Vector3(0, 2.5f, 0), Singleton<UIWidgetMaker>.Instance.canvas ), InterpolationFunctions.EaseOutQuad, duration: 0.3f );
	}

	public Color GetRarityColor( Avatar.AvatarRarity rarity ) {
		return avatarColors[ (int) rarity ];
	}

	public Color GetRarityColor( int rarity ) {
		return avatarColors[ rarity ];
	}
	
	/// <summary>
	/// Keeps the jar from being highlighted while a store vase is open.
	/// </summary>
	private bool CanBeClicked() {
		if ( ( StoreVase.CurrentVase != null ) && StoreVase.CurrentVase.IsOpen() ) {
			return false;
		}
		
		return true;
	}
}
