/*
 * Runs the standard genie session. Start builds an ordered list of stages from the current game
 * state and build result, enters the first stage and may show a tip. Swaps, vase openings and
 * state changes clear or replace the genie dialog. The unlock cloud's lock and the use of a newly
 * unlocked avatar gate IsConfigurationValid. Leaving goes through CheckoutAndExit: it may ask for
 * confirmation, then pays through the open coins vase. Exit runs only when no transaction failed.
 */
using UnityEngine;

public class RegularGenie : Genie {
	[HideInInspector]
	public UnlockAvatarCloud unlockCloud;
	public Transform unlockCloudSlot;

	private Avatar unlockedAvatar;
	private bool unlockedAvatarIsNew;
	private bool continueGenie;
	private bool unlockedAvatarUsed;

	[SerializeField]
	private float storeDelay = 2f;

	protected const string CONTINUE_TIP = "CONTINUE_DIALOG";
	protected const string NEWGAME_TIP = "NEWGAME_DIALOG";
	protected const string WELL_DONE = "WELL_DONE";
	protected const string NOT_ENOUGH_COINS = "NOT_ENOUGH_coins";
	protected const string SURE_TO_CONTINUE = "FEW_AVATARS_SURE_TO_CONTINUE";

	/// <summary>
	/// Stays -1 when there is no prize stage.
	/// </summary>
	private int prizeStageIndex = -1;

	protected override void Start() {
		base.Start();
		GameEventDispatcher.OnStateChanged += OnStateChanged;
		continueGenie = Singleton<GameManager>.Instance.gameState is ContinueState;

		SetupStages();
		NextStage();
		ShowDialog();
		enabled = true;
	}

	private void SetupStages() {
		// Both uncoin flags use the same condition, so they are always set together.
		bool firstRelease = Singleton<UnlockManager>.Instance.AreUnlocksAvailable() && 
								!(Singleton<GameManager>.Instance.gameState is GameOverState);
		bool firstUncoin = (Singleton<GameManager>.Instance.gameState is GenieState) && 
								BuildState.lastBuildLvlCompleted;
		bool uncoinButton = (Singleton<GameManager>.Instance.gameState is GenieState) && 
								BuildState.lastBuildLvlCompleted;
		bool gameOverVase = Singleton<GameManager>.Instance.gameState is GameOverState;
		bool lastUncoinVase = (Singleton<GameManager>.Instance.gameState is GenieState && BuildState.lastBuildLvlCompleted) || 
								continueGenie || gameOverVase;

		// Counts the same flags that the blocks below fill, so the array is exactly full. Example:
		// GenieState after a completed build with unlocks available gives Unlock, Coins, Prize,
		// Vases, and prizeStageIndex is 2. GameOverState gives GameOverVase then Vases.
		int numStages = (firstRelease?1:0) + (firstUncoin?1:0) + (uncoinButton?1:0) + 
						(continueGenie?1:0) + (lastUncoinVase?1:0) + (gameOverVase?1:0);

		stages = new GenieStage[numStages];
		int i = 0;

		if(firstRelease) {
			stages[i] = (new GenieUnlockStage(this));
			++i;
		}
		if(uncoinButton) {
			stages[i] = (new GenieCoinsStage());
			++i;
		}
		if(firstUncoin) {
			stages[i] = new GeniePrizeStage();
			prizeStageIndex = i;
			++i;
		}
		if(continueGenie) {
			stages[i] = (new GenieFirstVaseStage());
			++i;
		}
		if(gameOverVase) {
			stages[i] = new GenieGameOverVaseStage();
			++i;
		}
		if(lastUncoinVase) {
			stages[i] = new GenieVasesStage();
			++i;
		}
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		GameEventDispatcher.OnStateChanged -= OnStateChanged;
		HideUnlock();
	}

	private void OnStateChanged(GameState prevState, GameState currState) {
		if(prevState is GameOverState && currState is ContinueState) {
			genieDialog.ShowDialog(TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(NEWGAME_TIP), 
				0.1f);
		}
	}

	protected override bool IsVisible () {
		bool vasesVisible = vases.AreVasesVisible();
		// The Equals(null) check also treats a destroyed cloud as missing.
		bool cloudVisible = unlockCloud != null && !unlockCloud.Equals(null) && 
			Utils.IsVisible(Camera.main, unlockCloud.gameObject);

		return base.IsVisible() || vasesVisible || cloudVisible;
	}

	public override void Exit() {
		//if it's the first time the Fusion Tutorial has been enable, we need to reload the scene so the deactivated components start with the correct values.
		if(GoToFussionScreenButton.requiredFusionTutorial) {
			Singleton<GameManager>.Instance.ReloadScene();
			return;
		}
		base.Exit();
		Singleton<GameColor>.Instance.ExitGenie();
		Singleton<GameColor>.Instance.ExitVase();
		//set state
		if(BuildState.dropVase) {
			Singleton<GameManager>.Instance.ChangeState<VaseDropState>();
		} else {
			Singleton<GameManager>.Instance.ChangeState<DefendState>();
		}
	}

	protected override void CheckoutAndExit() {
		Singleton<GameManager>.Instance.playStarted = true;
		// A continue with fewer than four avatars needs confirmation. Cancelling leaves the genie
		// open.
		if(continueGenie && Singleton<GameManager>.Instance.GetAvatarAmount() < 4) {
			Singleton<UIWidgetMaker>.Instance
				.MakeDialog(TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(SURE_TO_CONTINUE), CheckoutDialog,
				"OK_BTN", "CANCEL_BTN", true, true);
		} else {
			DoCheckoutAndExit();
		}
	}

	private void DoCheckoutAndExit() {
		Vase coinVase = null;
		// If several open coins vases exist, the last slot wins.
		foreach(Vases.VaseSlot slot in vases.vaseSlots) {
			if(slot.vase.IsOpen() && slot.vase is CoinsVase) {
				coinVase = slot.vase;
			}
		}
		if(coinVase == null) {
			Exit();
		} else if(coinVase.CanCheckout()) {
			coinVase.Checkout(CheckoutReturn);
		} else {
			// When coins fall short, the store opens and the tip clears after storeDelay seconds,
			// so the player stays in the genie.
			genieDialog.ShowDialog(TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(NOT_ENOUGH_COINS), 0);
			Singleton<UIWidgetMaker>.Instance.MakeStoreScreen();
			StartCoroutine(Utils.DelayedExecute(genieDialog.ClearDialog, storeDelay));
		}
	}

	private void CheckoutDialog(DialogScreen.ExitState exitState) {
		if(exitState == DialogScreen.ExitState.Positive) {
			DoCheckoutAndExit();
		}
	}

	private void CheckoutReturn(MultiHashSet<string> success, MultiHashSet<string> failed) {
		if(failed.Count == 0) {
			Exit();
		} else {
			// With failures, exit is set and the counts are logged instead of leaving. Example: 1
			// failed and 2 succeeded logs "1 of 3".
			exit = true;
			TaldeDex.Log.e("{0} of {1} transactions failed! Blocking exit", failed.Count, success.Count+failed.Count);
		}
	}

	protected override void OnVaseOpened(Vase vase) {
		// Reward vase openings leave the current dialog showing.
		if(vase is RewardVase)
			return;
		genieDialog.ClearDialog();
	}

	protected override void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut) {
		// Placing the unlocked avatar's prefab consumes one stacked copy and marks it used, which
		// IsConfigurationValid waits for.
		if(unlockCloud != null && unlockedAvatar != null &&
			avatarIn != null && avatarIn.avatarPrefab != null &&
			avatarIn.avatarPrefab == unlockedAvatar) {
			//consume the avatar
			Singleton<UnlockManager>.Instance.ConsumeStackedAvatar(AvatarSettings.GetSettings(unlockedAvatar));
			unlockedAvatarUsed = true;

			//update close button
			UpdateCloseButton(false);
		}
		genieDialog.ClearDialog();
		base.OnAvatarSwapped(avatarIn, avatarOut);
	}

	public override bool IsConfigurationValid () {
		// Invalid while the unlock cloud is still locked, while a new unlocked avatar is unplaced,
		// or until currentStage passes the prize stage.
		bool waitMoreUnlock = unlockCloud != null && !unlockCloud.Equals(null) && unlockCloud.locked;
		bool waitUnlockedUse = unlockedAvatarIsNew ? unlockedAvatarUsed : true;
		return base.IsConfigurationValid() && 
				!waitMoreUnlock && waitUnlockedUse && 
				currentStage > prizeStageIndex;
	}

	public void HideUnlock() {
		if(unlockCloud != null && !unlockCloud.Equals(null)) {
			Pool.Destroy(unlockCloud.gameObject);
			unlockCloud = null;
		}
	}

	protected virtual void ShowDialog() {
		if(Singleton<GameManager>.Instance.gameState is GameOverState) {
			genieDialog.ShowDialog(TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(CONTINUE_TIP), 
				0.1f);
		}
	}

	public void SetUnlockedAvatar(Avatar unlockedAvatar) {
		this.unlockedAvatar = unlockedAvatar;
		AvatarSettings settings = AvatarSettings.GetSettings(unlockedAvatar);
		// New means neither unlocked before nor unlocked from the start. Only a new avatar must be
		// placed before the configuration is valid.
		unlockedAvatarIsNew = (!settings.unlocked && !settings.initiallyUnlocked);
	}
}
