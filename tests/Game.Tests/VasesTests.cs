/*
 * Scene-level tests of the genie and its jars ("vases"): the ghost vase's line, the game-over
 * unlock distance, the height vase's payout, the reward jar's draw and reveal, and the regular
 * genie's checkout and its stages per game state. Helpers build by hand what a scene would hold.
 * Child creates a component on an inactive object so that fields set through World.Set are in
 * place before it wakes, and Prefab parks templates under an inactive holder. MakeGame, MakeGenie,
 * MakeWidgets and MakeCheckout assemble the SDK, game manager, tower, genie and UI. Time moves
 * only through EngineHost.Frame and Frames, so each assertion follows a known count of 0.1 s
 * frames.
 */
using System;
using System.Reflection;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;
using Object = UnityEngine.Object;

namespace Game.Tests {
	public class VasesTests {
		static T With<T>(T target, params (string, object)[] fields) {
			// Fields are set in the order given through World.Set; the target comes back so calls
			// can be chained.
			foreach (var (field, value) in fields) Set(target, field, value);
			return target;
		}

		static (int, int) Balances() {
			var store = Services.GetInstance().GetStore();
			return (store.GetVCCount("coins"), store.GetVCCount("gems"));
		}

		static GameState State() { return GameManager.Instance.gameState; }

		static string Localized(string key) { return Services.GetInstance().GetI18NSupport().LocalizeString(key); }

		static string TextOf(object holder, string field) { return ((Text)Get(holder, field)).text; }

		// A component on a new object under parent; fields given are set before it wakes, as a scene does.
		static T Child<T>(string name, Transform parent = null, params (string, object)[] fields) where T : Component {
			var go = new GameObject(name);
			// The object stays inactive until every field is set, then SetActive(true) wakes it;
			// under an inactive parent it stays inactive in the hierarchy.
			go.SetActive(false);
			// worldPositionStays false keeps the local position at zero under the parent.
			if (parent != null) go.transform.SetParent(parent, false);
			var c = With(go.AddComponent<T>(), fields);
			go.SetActive(true);
			return c;
		}

		static GameObject prefabs;

		// A prefab: an active object kept under an inactive holder, so it lives only in its clones.
		static GameObject Prefab(string name) {
			// One holder is made on first use and kept in a static field; it stays inactive, so
			// nothing under it runs until cloned.
			if (prefabs == null) {
				prefabs = new GameObject("Prefabs");
				prefabs.SetActive(false);
			}
			return Child<Transform>(name, prefabs.transform).gameObject;
		}

		static T Prefab<T>(string name, params string[] texts) where T : Component {
			var c = Prefab(name).AddComponent<T>();
			// Each name becomes both a child Text's object name and the field that Text is set
			// into.
			foreach (string text in texts) Set(c, text, Child<Text>(text, c.transform));
			return c;
		}

		// The genie's speech bubble.
		static GenieDialog MakeDialog(out Text label) {
			var bubble = new GameObject("Bubble");
			// The bubble is built inactive with its label, and only moved under the dialog after
			// the dialog has woken with both fields.
			bubble.SetActive(false);
			label = Child<Text>("Label", bubble.transform);
			var dialog = Child<GenieDialog>("Dialog", null, ("bubble", bubble), ("label", label));
			bubble.transform.SetParent(dialog.transform, false);
			return dialog;
		}

		// The SDK, the game manager with a tower of the given height and avatars, unlocks, colours, tutorial hands.
		static GameManager MakeGame(GameState state, int avatars, int height = 0) {
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			var gm = new GameObject("GameManager").AddComponent<GameManager>();
			gm.gameState = state;
			// The tower gets a one-section list, empty particle and rock arrays, and fresh parents
			// for built sections, top and avatar slots before it wakes.
			var tower = gm.tower = Child<Tower>("Tower", null, ("sectionPrefab", Prefab<SpriteRenderer>("Section").gameObject),
				("sectionMaterial", new Material(null)), ("builtSectionsParent", new GameObject("Built").transform),
				("sections", new[] { new Tower.Section { sprite = new Sprite() } }), ("buildParticles", new ParticleSystem[0]),
				("ground", new GameObject("Ground")), ("rocks", new GameObject[0]), ("towerTop", new GameObject("Top").transform),
				("avatarSlots", new GameObject("Slots").transform));
			// height sections are added one by one, so GameOver and the genie see a tower of that
			// height.
			for (int i = 0; i < height; i++) tower.AddSection(quiet: true);
			for (int i = 0; i < avatars; i++) {
				// Each avatar slot holds a clone of the brown avatar prefab.
				Child<AvatarSlot>("Slot", tower.avatarSlots).Avatar = Object.Instantiate(AvatarSettings.GetSettings("brown").avatarPrefab);
			}
			// One more slot, left empty at (3, 0, 0), is where DragToFreeSlot and TakeAvatar place
			// avatars.
			Child<AvatarSlot>("FreeSlot", tower.avatarSlots).transform.position = new Vector3(3, 0, 0);
			new GameObject("Camera").AddComponent<Camera>();
			new GameObject("UnlockManager").AddComponent<UnlockManager>();
			Child<GameColor>("GameColor", null, ("genieTinted", new[] { new GameObject("Sky").AddComponent<SpriteRenderer>() }));
			var hands = new GameObject("TutorialHands").AddComponent<TutorialHandManager>();
			// Each tutorial hand's root is set to an inactive template.
			foreach (string hand in new[] { "tapRewardJar", "tapToGetReward", "tapToBuild" }) Set(Get(hands, hand), "root", Prefab(hand));
			// One frame so every component built above gets its Start.
			EngineHost.Frame(0.1f);
			return gm;
		}

		// A vase in a new slot of the genie's vases, hidden until a stage shows it.
		static T AddVase<T>(Vases vases, params (string, object)[] fields) where T : Vase {
			// Each vase gets its own slot object under the vases; the vase itself starts inactive
			// so only a stage can show it.
			var slot = Child<Transform>("VaseSlot", vases.transform);
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.transform.SetParent(slot, false);
			var vase = With(go.AddComponent<T>(), fields);
			// The animator is added after the vase wakes and set by reflection, since the fields
			// passed in come before it exists.
			Set(vase, "animator", go.AddComponent<Animator>());
			// Registering in vaseSlots is how the genie and its stages find the vase.
			vases.vaseSlots.Add(new Vases.VaseSlot { vase = vase, position = slot });
			return vase;
		}

		// The genie as its scene holds it: dialog, close button, vase slots, unlock cloud; it starts once activated.
		static RegularGenie MakeGenie(out Vases vases, out Text label, out Button close) {
			var go = new GameObject("Genie");
			go.SetActive(false);
			var dialog = MakeDialog(out label);
			dialog.transform.SetParent(go.transform, false);
			close = Child<Button>("Close", go.transform);
			// The ghost vase template opens on tap; RewardVase's test expects a ghost to take its
			// slot once it is gone.
			vases = Child<Vases>("Vases", go.transform, ("ghostVasePrefab", With(Prefab<GhostVase>("GhostVase"), ("openOnTap", true))));
			var genie = With(go.AddComponent<RegularGenie>(), ("genieDialog", dialog), ("closeButton", close));
			genie.vases = vases;
			genie.unlockCloudSlot = new GameObject("UnlockCloudSlot").transform;
			genie.unlockCloudPrefab = Prefab<UnlockAvatarCloud>("UnlockCloud");
			// The unlock cloud template also needs a SmoothFollow.
			genie.unlockCloudPrefab.gameObject.AddComponent<SmoothFollow>();
			return genie;
		}

		// The widget maker with the currency label, and the coin giver.
		static UIWidgetMaker MakeWidgets(params (string, object)[] fields) {
			// The currency label template gets its text child and both icons; Labels reads the
			// clones of it.
			var label = With(Prefab<CurrencyLabel>("CurrencyLabel", "text"), ("coinsIcon", new GameObject("Coins")), ("gemsIcon", new GameObject("Gems")));
			var maker = Child<UIWidgetMaker>("UIWidgetMaker", null, fields);
			maker.canvas = new GameObject("Canvas").AddComponent<Canvas>();
			Set(maker, "currencyLabelPrefab", label.gameObject);
			new GameObject("CoinGiver").AddComponent<CoinGiver>();
			return maker;
		}

		static string[] Labels(UIWidgetMaker maker) {
			// The text of every currency label popped under the canvas, such as "+50".
			return Array.ConvertAll(maker.canvas.GetComponentsInChildren<CurrencyLabel>(), l => TextOf(l, "text"));
		}

		// A vase's tag: price text and icons, timer and highlight.
		static VaseTag MakeTag(out Text price, out Text timer) {
			var tag = Child<VaseTag>("VaseTag");
			price = Child<Text>("Price", tag.transform);
			timer = Child<Text>("Timer", tag.transform);
			return With(tag, ("priceText", price), ("timerText", timer), ("timer", timer.gameObject),
				("coinsIcon", new GameObject()), ("gemsIcon", new GameObject()), ("highlight", new GameObject()));
		}

		// A reward jar's fields, and its scene: widgets, overlay, the genie's panel and the storage jar.
		static (string, object)[] RewardJar(GameManager gm, int level, VaseTag tag) {
			var info = Prefab<RewardVaseInfo>("RewardInfo", "nameText", "coinsText", "gemsText", "avatarsText");
			var stats = Prefab<AvatarRewardStatsUI>("RewardAvatarUI", "nameText", "rarityText", "heightText", "stockText");
			MakeWidgets(("rewardInfoLabelPrefab", info.gameObject), ("overButtonPrefab", Prefab<Button>("OverButton").gameObject), ("rewardAvatarUIPrefab", stats.gameObject));
			Child<OverlayScreen>("Overlay", null, ("overlay", new GameObject("Dim")));
			Child<GenieUIPanel>("GeniePanel");
			var storage = Prefab<StorageVase>("StorageVase");
			Set(storage, "animator", storage.gameObject.AddComponent<Animator>());
			gm.genieReferences.storageVasePrefab = storage.gameObject;
			// The genie and continue references share one storage transform.
			gm.genieReferences.storageVaseReference = gm.continueReferences.storageVaseReference = new GameObject("Storage").transform;
			var slots = Prefab("RewardSlots");
			// Four slots, one for each avatar the level-2 jar is shown to draw.
			for (int i = 0; i < 4; i++) Child<Transform>("Slot", slots.transform);
			var cloud = Prefab<RewardAvatarCloud>("RewardCloud");
			cloud.gameObject.AddComponent<SmoothFollow>();
			cloud.sparks = cloud.gameObject.AddComponent<ParticleSystem>();
			cloud.nameLabelPivot = Child<Transform>("Name", cloud.transform);
			cloud.rarityLabelPivot = Child<Transform>("Rarity", cloud.transform);
			// One sku per jar level from 0 to 3, and a colour per rarity that the reveal gives the
			// cloud's sparks.
			return new (string, object)[] {
				("skus", new[] { "reward.jar0", "reward.jar1", "reward.jar2", "reward.jar3" }), ("jarLevel", level), ("vaseTag", tag), ("showVaseTag", true),
				("highlightScreen", Prefab<ScreenCanvas>("Highlight")), ("rewardSlotsPrefab", slots), ("cloudPrefab", cloud),
				("coinsPopEffect", Prefab("CoinsPop")), ("gemsPopEffect", Prefab("GemsPop")), ("rewardOrigin", new GameObject().transform),
				("avatarFrontPosition", new GameObject().transform), ("rewardLabelOrigin", new GameObject().transform),
				("legendaryColor", new Color(1, 1, 0, 1)), ("epicColor", new Color(1, 0, 1, 1)), ("rareColor", new Color(0, 0, 1, 1)), ("commonColor", new Color(0, 1, 0, 1)),
			};
		}

		/// <summary>
		/// Colours are compared as a tuple of their four channels.
		/// </summary>
		static (float, float, float, float) Rgba(Color c) { return (c.r, c.g, c.b, c.a); }

		static void TapOverButton(UIWidgetMaker maker) {
			// Invokes every button under the canvas; each call moves the reward reveal on by one
			// step.
			foreach (var button in maker.canvas.GetComponentsInChildren<Button>()) button.onClick.Invoke();
		}

		// The genie after a round with the general UI, the dialog and store screens, and a coin jar of two clouds.
		static (RegularGenie, CoinsVase, Button) MakeCheckout(GameState state, int avatars, out Text label, out StoreScreen storeScreen, int height = 0) {
			// The coin jar sells "bluejar.white" and holds two cloud slots; the genie is activated
			// last and two frames let its first stage run.
			MakeGame(state, avatars, height);
			var ui = Child<GeneralUI>("GeneralUI", null, ("storeBtn", new GameObject()), ("nextUnlock", new GameObject()),
				("fusionBtn", new GameObject()), ("settingsBtn", new GameObject()), ("progressBtn", new GameObject()));
			ui.gemsUI = Child<CurrencyUI>("Gems", ui.transform, ("currencyType", CurrencyUI.CurrencyType.gems));
			ui.coinsUI = Child<CurrencyUI>("Coins", ui.transform, ("currencyType", CurrencyUI.CurrencyType.coins));
			foreach (var counter in new[] { ui.gemsUI, ui.coinsUI }) Set(counter, "coinsText", Child<Text>("Text", counter.transform));
			var dialog = Prefab<DialogScreen>("Dialog", "text");
			foreach (string button in new[] { "positiveBtn", "negativeBtn" }) {
				Set(dialog, button, Child<Button>(button, dialog.transform));
				Child<Text>("Label", ((Button)Get(dialog, button)).transform);
			}
			storeScreen = Prefab<StoreScreen>("Store");
			MakeWidgets(("dialogScreenPrefab", dialog), ("storeScreenPrefab", storeScreen));
			var genie = MakeGenie(out Vases vases, out label, out Button close);
			var cloud = Prefab<OrangeVaseAvatarCloud>("OrangeCloud");
			cloud.gameObject.AddComponent<SmoothFollow>();
			var coins = AddVase<CoinsVase>(vases, ("skus", new[] { "bluejar.white" }), ("cloudPrefab", cloud),
				("cloudSlots", new[] { Child<CloudSlot>("CloudSlot"), Child<CloudSlot>("CloudSlot") }));
			genie.gameObject.SetActive(true);
			Frames(2, 0.1f);
			return (genie, coins, close);
		}

		// Drags a cloud onto the free tower slot at (3, 0), as a player does.
		static void DragToFreeSlot(AvatarCloud cloud) {
			// The pointer presses, drags and releases at the same point.
			var at = new PointerEventData { position = new Vector2(Screen.width * 0.8f, Screen.height * 0.5f) };
			cloud.OnPointerDown(at);
			cloud.OnDrag(at);
			cloud.OnPointerUp(at);
		}

		static void TakeAvatar(CoinsVase coins, int cloudSlot) {
			DragToFreeSlot(((CloudSlot[])Get(coins, "cloudSlots"))[cloudSlot].cloud.GetComponent<OrangeVaseAvatarCloud>());
			// The placed avatar is removed so the free slot stays free for the next drag.
			AvatarSlot.GetSlotAt(new Vector3(3, 0, 0)).Avatar = null;
		}

		static Type[] Stages(Genie genie) {
			// The genie's stage list is private, so it is read by reflection.
			return Array.ConvertAll((GenieStage[])Get(genie, "stages"), stage => stage.GetType());
		}

		/// <summary>
		/// A tap is a pointer-down with an empty event.
		/// </summary>
		static void Tap(Vase vase) { vase.OnPointerDown(new PointerEventData()); }

		[Fact]
		public void GhostVaseSaysItsLineForTwoSecondsOfUnscaledTime() {
			World.Fresh();
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			var dialog = MakeDialog(out Text label);
			Child<GenieDialogMng>("GenieDialogMng", null, ("dialog", dialog));
			dialog.ShowDialog("Pick your jars", 0);
			var ghost = Child<GhostVase>("Ghost", null, ("openOnTap", true));
			EngineHost.Frame(0.1f);

			// With timeScale at 0 the frames still count toward the 2 s, so the dialog runs on
			// unscaled time.
			Time.timeScale = 0;
			Tap(ghost);
			Assert.Equal(Localized("GHOST_VASE_DIALOG"), label.text);
			// 19 frames is 1.9 s, still inside the ghost's 2 s.
			Frames(19, 0.1f);
			dialog.ShowDialog("meanwhile", 0);
			// While another line is shown, a tap of the ghost does not replace it.
			Tap(ghost);
			Assert.Equal("meanwhile", label.text);
			// At 2.1 s the ghost's time is over and the dialog goes back to "Pick your jars", not
			// to "meanwhile".
			Frames(2, 0.1f);
			Assert.Equal("Pick your jars", label.text);
			Tap(ghost);
			Assert.Equal(Localized("GHOST_VASE_DIALOG"), label.text);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void GameOverUnlockDistanceStopsAtZeroOncePassed() {
			World.Fresh();
			var tower = MakeGame(new BuildState(), 0, height: 27).tower;
			// With grey already unlocked, the next unlock is the spotted avatar.
			AvatarSettings.GetSettings("grey").unlocked = true;
			var next = Child<Text>("NextUnlock");
			Child<GameOverScreen>("GameOver", null, ("towerHeight", Child<Text>("Height")), ("nextUnlockText", next),
				("nextUnlock", new GameObject()), ("nextUnlockImage", Child<Image>("Gem")), ("unlockGemSprites", new Sprite[5]));
			EngineHost.Frame(0.1f);
			// The next unlock is the spotted avatar at 30; the tower stands at 27, then 31.
			Assert.Equal("3", next.text);
			for (int i = 0; i < 4; i++) tower.AddSection(quiet: true);
			EngineHost.Frame(0.1f);
			// At 31 the distance would be -1; it is shown as 0.
			Assert.Equal("0", next.text);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void HeightVasePaysCoinsThenGemsOnce() {
			World.Fresh();
			MakeGame(new GenieState(), 4);
			var maker = MakeWidgets();
			var (coins, gems) = Balances();
			// 50 coins and 5 gems; the pop effects and origin come from the same templates as the
			// reward jar's.
			var vase = Child<HeightVase>("HeightVase", null, ("coinsReward", 50), ("gemsReward", 5), ("labelScale", Vector3.one),
				("coinsPopEffect", Prefab("CoinsPop")), ("gemsPopEffect", Prefab("GemsPop")), ("rewardOrigin", new GameObject().transform));
			var animator = vase.gameObject.AddComponent<Animator>();
			Set(vase, "animator", animator);
			int opened = 0;
			Action<Vase> onOpened = v => opened++;
			// The dispatcher's event is static, so the handler is removed before the end to keep
			// other tests from counting.
			GameEventDispatcher.OnVaseOpened += onOpened;
			EngineHost.Frame(0.1f);
			Tap(vase);
			Assert.True(animator.GetBool("Open") && animator.GetBool("StayOpen"));
			Frames(8, 0.1f);
			// After 0.8 s only the coins are paid, with one "+50" label.
			Assert.Equal((coins + 50, gems), Balances());
			Assert.Equal(new[] { "+50" }, Labels(maker));
			Frames(10, 0.1f);
			// After 1.8 s the gems are paid too, yet the opened event has not fired.
			Assert.Equal((coins + 50, gems + 5, 0), (Balances().Item1, Balances().Item2, opened));
			Assert.Contains("+5", Labels(maker));
			Frames(10, 0.1f);
			// By 2.8 s the opened event has fired, once.
			Assert.Equal(1, opened);

			Tap(vase);
			Frames(30, 0.1f);
			GameEventDispatcher.OnVaseOpened -= onOpened;
			// A second tap pays nothing and does not raise the event again.
			Assert.Equal((coins + 50, gems + 5, 1), (Balances().Item1, Balances().Item2, opened));
			World.Restart();
			// World.Restart keeps the balances, so the payout was saved.
			Assert.Equal((coins + 50, gems + 5), Balances());
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void ReadyRewardJarGivesEverythingThenShowsItOneTapAtATime() {
			string prefs = World.Fresh();
			var gm = MakeGame(new ContinueState(), 4);
			string[] ids = { "brown", "grey", "spotted", "wizard", "king" };
			foreach (string id in ids) {
				// Each avatar is unlocked with stock 1, so any stock above 1 after the tap counts
				// a drawn copy.
				Singleton<UnlockManager>.Instance.UnlockAvatar(AvatarSettings.GetSettings(id).avatarPrefab);
				AvatarSettings.GetSettings(id).stock = 1;
			}
			var genie = MakeGenie(out Vases vases, out Text label, out Button close);
			var jar = AddVase<RewardVase>(vases, RewardJar(gm, 2, MakeTag(out Text price, out Text timer)));
			var maker = Singleton<UIWidgetMaker>.Instance;
			var (coins, gems) = Balances();
			genie.gameObject.SetActive(true);
			Frames(2, 0.1f);
			// A jar whose timer is not waiting shows OPEN_NOW on its tag.
			Assert.Equal(Localized("OPEN_NOW"), price.text);

			Tap(jar);
			// The level-2 jar pays 1000 coins and 15 gems on the tap itself, before anything is
			// shown.
			Assert.Equal((coins + 1000, gems + 15), Balances());
			var drawn = new System.Collections.Generic.List<AvatarSettings>();
			foreach (string id in ids) {
				// stock - 1 copies of each avatar are added, so two copies of one avatar appear
				// twice.
				for (int i = 1; i < AvatarSettings.GetSettings(id).stock; i++) drawn.Add(AvatarSettings.GetSettings(id));
			}
			// The level-2 row: Common, Rare, Rare, Epic (or Legendary).
			var rarities = drawn.ConvertAll(d => d.rarity == Avatar.AvatarRarity.Legendary ? Avatar.AvatarRarity.Epic : d.rarity);
			rarities.Sort();
			Assert.Equal(new[] { Avatar.AvatarRarity.Common, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Rare, Avatar.AvatarRarity.Epic }, rarities);
			// Opening starts the level-2 jar's timer.
			Assert.True(Services.GetInstance().GetStore().GetTimer("reward2").IsWaitting());
			Frames(10, 0.1f);

			TapOverButton(maker);
			Frames(10, 0.1f);
			// The first tap on the over button shows the coins, the second the gems.
			Assert.Equal(new[] { "+1000" }, Labels(maker));
			TapOverButton(maker);
			Frames(10, 0.1f);
			Assert.Contains("+15", Labels(maker));
			for (int i = 0; i < 4; i++) {
				TapOverButton(maker);
				Frames(3, 0.1f);
				var cloud = (RewardAvatarCloud)Get(jar, "cloud");
				var shown = ((Avatar)Get(cloud, "avatarPrefab")).settings;
				// Each revealed avatar's sparks take its rarity colour, and only one stats panel
				// is shown at a time.
				Assert.Equal(Rgba(jar.GetRarityColor(shown.rarity)), Rgba(cloud.sparks.main.startColor.color));
				Assert.Contains(shown, drawn);
				Assert.Single(maker.canvas.GetComponentsInChildren<AvatarRewardStatsUI>());
			}
			// The tap after the fourth avatar takes away the cloud and the jar, and a ghost vase
			// fills the jar's slot.
			TapOverButton(maker);
			Frames(15, 0.1f);
			Assert.Null(Object.FindObjectOfType<RewardAvatarCloud>());
			Assert.True(jar == null);
			Assert.IsType<GhostVase>(vases.vaseSlots[0].vase);
			Assert.Empty(EngineHost.Errors);

			// Next time the jar waits: its tag counts down, a tap shows what it gives, then it is ready.
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			gm = MakeGame(new ContinueState(), 4);
			genie = MakeGenie(out vases, out label, out close);
			var tag = MakeTag(out price, out timer);
			jar = AddVase<RewardVase>(vases, RewardJar(gm, 2, tag));
			maker = Singleton<UIWidgetMaker>.Instance;
			genie.gameObject.SetActive(true);
			Frames(2, 0.1f);
			// The timer has just started its 12 hours, so the tag shows 11:59 and seconds.
			Assert.Matches(@"^11:59:\d\d$", timer.text);
			// While the timer waits the jar costs 30.
			Assert.Equal("30", price.text);
			Tap(jar);
			var info = maker.canvas.GetComponentInChildren<RewardVaseInfo>();
			// The tap shows what the jar gives: name, 1000 coins, 15 gems and four avatars.
			Assert.Equal(new[] { "Silver Jar", "1000", "15", "x4" }, Array.ConvertAll(new[] { "nameText", "coinsText", "gemsText", "avatarsText" }, t => TextOf(info, t)));
			Assert.True(((GameObject)Get(tag, "highlight")).activeSelf);
			// A tap on the overlay hides the info and the tag's highlight together.
			Singleton<OverlayScreen>.Instance.OnPointerDown(new PointerEventData());
			Assert.False(info.gameObject.activeSelf || ((GameObject)Get(tag, "highlight")).activeSelf);

			var gameTimer = (GameTimer)Services.GetInstance().GetStore().GetTimer("reward2");
			// With 12 hours moved back the jar is ready: the timer text hides and the tag shows
			// OPEN_NOW.
			gameTimer.startTime = gameTimer.startTime.AddHours(-12);
			Frames(2, 0.1f);
			Assert.False(timer.gameObject.activeSelf);
			Assert.Equal(Localized("OPEN_NOW"), price.text);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void RegularGenieChecksOutAndLeaves() {
			// After a game over: the tip, the jars; an open coin jar that can pay checks out and the genie leaves.
			World.Fresh();
			var (genie, coins, close) = MakeCheckout(new GameOverState(), 4, out Text label, out StoreScreen storeScreen);
			Assert.Equal(Localized("CONTINUE_DIALOG"), label.text);
			Tap(coins);
			Assert.True(coins.IsOpen());
			// Opening the coin jar clears the genie's tip.
			Assert.Equal("", label.text);
			var sky = ((SpriteRenderer[])Get(GameColor.Instance, "genieTinted"))[0];
			// The sky is tinted black so closing can be seen putting it back to white.
			sky.color = Color.black;
			close.onClick.Invoke();
			EngineHost.Frame(0.1f);
			Assert.IsType<DefendState>(State());
			Assert.Equal(Rgba(Color.white), Rgba(sky.color));
			// A destroyed component compares equal to null under Unity's equality, so this shows
			// the genie was destroyed and currentGenie cleared.
			Assert.True(genie == null && Genie.currentGenie == null);

			// A vase to drop sends the game there instead.
			World.Fresh();
			// dropVase is static, so it is put back right after the close that reads it.
			BuildState.dropVase = true;
			(genie, coins, close) = MakeCheckout(new GameOverState(), 4, out label, out storeScreen);
			close.onClick.Invoke();
			BuildState.dropVase = false;
			Assert.IsType<VaseDropState>(State());

			// Short of coins: the genie says so, the store opens and the text clears after 2 s.
			World.Fresh();
			(genie, coins, close) = MakeCheckout(new GameOverState(), 4, out label, out storeScreen);
			Tap(coins);
			TakeAvatar(coins, 0);
			// Taking an avatar from the jar brings coins below 50.
			Assert.True(Balances().Item1 < 50);
			close.onClick.Invoke();
			Assert.Equal(Localized("NOT_ENOUGH_coins"), label.text);
			// The store screen is opened as the current screen.
			Assert.Same(storeScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			// 21 frames is 2.1 s, past the 2 s the text stays.
			Frames(21, 0.1f);
			Assert.Equal("", label.text);
			Assert.IsType<GameOverState>(State());

			// A checkout whose second purchase fails (its price went up) keeps the genie open for good.
			Singleton<CoinGiver>.Instance.GiveCoins(100 - Balances().Item1);
			TakeAvatar(coins, 1);
			close.onClick.Invoke();
			close.onClick.Invoke();
			EngineHost.Frame(0.1f);
			// Of the 100 coins, one purchase of 50 went through and the second failed, so 50
			// remain and the state does not move on.
			Assert.Equal(50, Balances().Item1);
			Assert.IsType<GameOverState>(State());
			Assert.False(genie == null);

			// A continue with 3 avatars asks first: cancel stays, OK checks out.
			World.Fresh();
			(genie, coins, close) = MakeCheckout(new ContinueState(), 3, out label, out storeScreen);
			// With only 3 avatars, closing first asks for confirmation.
			close.onClick.Invoke();
			var asked = Object.FindObjectOfType<DialogScreen>();
			Assert.Equal(Localized("FEW_AVATARS_SURE_TO_CONTINUE"), TextOf(asked, "text"));
			((Button)Get(asked, "negativeBtn")).onClick.Invoke();
			Frames(2, 0.1f);
			Assert.IsType<ContinueState>(State());
			close.onClick.Invoke();
			((Button)Get(Object.FindObjectOfType<DialogScreen>(), "positiveBtn")).onClick.Invoke();
			Assert.IsType<DefendState>(State());

			// The avatar unlocked by the tower's height has to be placed before the genie closes.
			World.Fresh();
			(genie, coins, close) = MakeCheckout(new ContinueState(), 4, out label, out storeScreen, height: 15);
			var grey = AvatarSettings.GetSettings("grey");
			Assert.Equal(typeof(GenieUnlockStage), Stages(genie)[0]);
			Assert.True(grey.unlocked);
			Assert.False(close.gameObject.activeSelf);
			// Two seconds of frames pass before the cloud is dragged.
			Frames(20, 0.1f);
			DragToFreeSlot(genie.unlockCloud);
			Assert.Same(grey, AvatarSlot.GetSlotAt(new Vector3(3, 0, 0)).Avatar.settings);
			// Placing grey uses its one unlocked stock, after which the close button shows.
			Assert.Equal(0, grey.stock);
			Assert.True(close.gameObject.activeSelf);
			close.onClick.Invoke();
			Assert.IsType<DefendState>(State());

			// When the fusion tutorial is due, closing reloads the scene.
			World.Fresh();
			(genie, coins, close) = MakeCheckout(new GameOverState(), 4, out label, out storeScreen);
			// One white avatar in stock and a reset memento make the fusion tutorial due.
			AvatarSettings.GetSettings("white").stock = 1;
			GoToFussionScreenButton.ResetMemento();
			string loaded = null;
			// The scene builder records the name of the scene that closing loads.
			EngineHost.SetSceneBuilder(name => loaded = name);
			var gm = GameManager.Instance;
			close.onClick.Invoke();
			EngineHost.Frame(0.1f);
			EngineHost.SetSceneBuilder(null);
			Assert.NotNull(loaded);
			Assert.True(genie == null);
			// gm is the manager from before the reload, and its state stays GameOverState.
			Assert.IsType<GameOverState>(gm.gameState);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void RegularGenieStagesPerGameState() {
			var cases = new (GameState state, bool buildCompleted, Type[] stages)[] {
				(new GameOverState(), false, new[] { typeof(GenieGameOverVaseStage), typeof(GenieVasesStage) }),
				(new ContinueState(), false, new[] { typeof(GenieFirstVaseStage), typeof(GenieVasesStage) }),
				(new GenieState(), true, new[] { typeof(GenieCoinsStage), typeof(GeniePrizeStage), typeof(GenieVasesStage) }),
				(new GenieState(), false, new Type[0]),
			};
			foreach (var (state, buildCompleted, stages) in cases) {
				World.Fresh();
				// lastBuildLvlCompleted is static; it is set for each case and put back to false
				// after the loop.
				BuildState.lastBuildLvlCompleted = buildCompleted;
				var gm = MakeGame(state, 4);
				var genie = MakeGenie(out Vases vases, out Text label, out Button close);
				var coins = AddVase<CoinsVase>(vases);
				var prize = AddVase<HeightVase>(vases);
				// Three vases: coins, prize and a level-0 reward jar, whose visibility each case
				// checks.
				var reward = AddVase<RewardVase>(vases, RewardJar(gm, 0, MakeTag(out Text price, out Text timer)));
				genie.gameObject.SetActive(true);
				EngineHost.Frame(0.1f);

				Assert.Equal(stages, Stages(genie));
				// Shown so far: every vase once the last stage runs; the coin and prize jars while the
				// prize waits to be opened, and the genie cannot close yet.
				bool prizeWaits = stages.Length == 3;
				bool all = stages.Length > 0 && !prizeWaits;
				// For GenieState with a completed build the prize waits: coins and prize show, the
				// reward does not. The other cases with stages show all three, and an empty stage
				// list shows none.
				Assert.Equal((all || prizeWaits, all || prizeWaits, all), (coins.gameObject.activeSelf, prize.gameObject.activeSelf, reward.gameObject.activeSelf));
				// The close button is hidden only while the prize waits to be opened.
				Assert.Equal(!prizeWaits, close.gameObject.activeSelf);
				Assert.Empty(EngineHost.Errors);
			}
			BuildState.lastBuildLvlCompleted = false;
		}
	}
}
