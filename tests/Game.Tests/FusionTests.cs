/*
 * Runs the fusion flow of the game headlessly under xUnit: each test builds the scene it needs
 * from bare GameObjects, drives input and time by hand through EngineHost, and asserts on screens,
 * stocks, prices and saved state. Make, Prefab and Label build the objects, while Set and Get from
 * World fill and read their members by name; prefabs stay inactive until those members are set.
 * Basics, Build, Fusion and InFusion stack on one another, so later tests start further along the
 * same path. Frames and Drag then stand in for the passage of time and for the pointer. Console
 * output is captured per test so the lines the game prints can be asserted.
 */
using System;
using System.IO;
using System.Linq;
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
	/// <summary>
	/// xUnit makes a new instance for every test, so the constructor sends Console to a fresh
	/// StringWriter and Dispose puts back the writer captured when the instance was made; each
	/// test's output holds only its own lines.
	/// </summary>
	public class FusionTests : IDisposable {
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();

		public FusionTests() { Console.SetOut(output); }

		public void Dispose() { Console.SetOut(console); }

		/// <summary>
		/// Advances the engine in fixed steps. The 1e-4 margin absorbs float drift in t, so
		/// Frames(3) with the 0.1 step runs exactly 30 frames and Frames(2.1f) runs 21, rather than
		/// one extra when the sum falls just short of the limit.
		/// </summary>
		static void Frames(float seconds, float step = 0.1f) {
			for (float t = 0; t < seconds - 1e-4f; t += step) EngineHost.Frame(step);
		}

		/// <summary>
		/// Parents with worldPositionStays false so x and y are local to the parent, or to the
		/// world when parent is null. A Transform is never added with AddComponent because every
		/// GameObject already has one, so that case returns the existing Transform.
		/// </summary>
		static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component {
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
		}

		// Set up before it is copied; those only Instantiate copies stay active, as in Unity.
		static GameObject Prefab(string name, bool active = false) {
			var go = new GameObject(name);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// A Text child named Label under the given parent; with a null parent it sits at the root.
		/// </summary>
		static Text Label(Transform parent) { return Make<Text>("Label", parent); }

		static Avatar AvatarPrefab(string avatarId) { return AvatarSettings.GetSettings(avatarId).avatarPrefab; }

		// A press on the cloud, a drag to the target and a release there, as the pointer gives them.
		static void Drag(AvatarCloud cloud, Transform to) {
			// The press starts at the cloud's own position so it lands on the cloud, and the
			// release is at the same point as the drag.
			cloud.OnPointerDown(At(cloud.transform.position));
			cloud.OnDrag(At(to.position));
			cloud.OnPointerUp(At(to.position));
		}

		/// <summary>
		/// Converts world to pixels by way of the viewport, whose range is 0 to 1: a viewport point
		/// of (0.5, 0.5) on an 800 by 600 screen gives (400, 300). It needs Camera.main, so it only
		/// works after Basics has made the camera.
		/// </summary>
		static PointerEventData At(Vector3 world) {
			var v = Camera.main.WorldToViewportPoint(world);
			return new PointerEventData { position = new Vector2(v.x * Screen.width, v.y * Screen.height) };
		}

		// The SDK, the camera and the factory of clouds; the services are ready after one frame.
		static void Basics(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
			World.Fresh(platform);
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			Make<Camera>("Camera");
			var factory = Make<AvatarCloudFactory>("CloudFactory");
			// The show cloud prefab is made active; the killer cloud prefab is a bare active
			// GameObject.
			Set(factory, "showAvCloudPrefab", Prefab("ShowCloud", true).AddComponent<ShowAvCloud>());
			Set(factory, "killerCloudPrefab", Prefab("KillerCloud", true));
			Make<UnlockManager>("UnlockManager");
			EngineHost.Frame(0.1f);
			// A static call on the type, made in every setup after the services' frame, so no test
			// starts from what an earlier one left there.
			GoToFussionScreenButton.ResetMemento();
		}

		/// <summary>
		/// References the tests assert on. Screen is looked up each time because FindObjectOfType
		/// only returns active objects, so it finds the live copy of the screen rather than the
		/// inactive prefab held in fusionScreen.
		/// </summary>
		class Scene {
			public GoToFussionScreenButton button;
			public ScreenCanvas main, fusionScreen, fusioning;
			public FusionPlatform platform;
			public FusionButton fuse;
			public Transform cameraRef, gemsRoot, coinsRoot;
			public GenieDialog dialog;
			public TutorialHandManager hands;

			public FusionScreen Screen { get { return Object.FindObjectOfType<FusionScreen>(); } }
			public AvatarSlot[] Slots { get { return platform.Slots; } }
			/// <summary>
			/// The blue cloud under the platform whose avatar has the given id. It returns null
			/// when none matches, which the tests use to check that a cloud came back.
			/// </summary>
			public BlueVaseAvatarCloud Cloud(string id) { return Array.Find(platform.GetComponentsInChildren<BlueVaseAvatarCloud>(), c => c.GetComponentInChildren<Avatar>().GetAvatarId() == id); }
			public string Text(string field) { return ((Text)Get(Screen, field)).text; }
			/// <summary>
			/// A tutorial hand counts as shown when its root GameObject is active.
			/// </summary>
			public bool Hand(string hand) { return ((GameObject)Get(Get(hands, hand), "root")).activeSelf; }
		}

		// The storage of the game started again after a save.
		static IPersistentStorage Saved() {
			Services.GetInstance().GetPersistentStorage().SaveAll();
			World.Restart();
			return Services.GetInstance().GetPersistentStorage();
		}

		/// <summary>
		/// An inactive prefab carrying the given ScreenCanvas type, ready to have its members set.
		/// </summary>
		static ScreenCanvas ScreenPrefab<T>(string name) where T : ScreenCanvas { return Prefab(name).AddComponent<T>(); }

		// The main scene's parts that fusion goes through, as the game's scene has them.
		static Scene Build(RuntimePlatform device = RuntimePlatform.LinuxPlayer) {
			Basics(device);
			var s = new Scene();
			var gm = Make<GameManager>("GameManager");
			// The fusion camera reference sits at y -10 and the normal one at the origin.
			gm.continueReferences.fusionCameraReference = Make<Transform>("FusionCameraRef", null, 0, -10);
			gm.continueReferences.cameraReference = Make<Transform>("CameraRef");
			Set(Make<CameraController>("CameraController"), "overlay", Make<SpriteRenderer>("Overlay"));
			Make<CoinGiver>("CoinGiver");

			var ui = Make<GeneralUI>("GeneralUI");
			// One CurrencyUI for each currency type, stored on GeneralUI under the currency's name
			// followed by "UI"; the gems one is later read as gemsUI. It is activated only after
			// its label is set.
			foreach (CurrencyUI.CurrencyType currency in Enum.GetValues(typeof(CurrencyUI.CurrencyType))) {
				var c = Prefab(currency.ToString()).AddComponent<CurrencyUI>();
				c.currencyType = currency;
				Set(c, "coinsText", Label(c.transform));
				c.gameObject.SetActive(true);
				Set(ui, currency + "UI", c);
			}
			// These buttons are bare GameObjects; the tests only toggle and read whether they are
			// active.
			foreach (var b in new[] { "storeBtn", "nextUnlock", "fusionBtn", "settingsBtn", "progressBtn" }) Set(ui, b, new GameObject(b));

			var maker = Make<UIWidgetMaker>("UIWidgetMaker");
			maker.canvas = Make<Canvas>("Canvas");
			// Each floating tag and label prefab gets a Text child to write its amount into.
			foreach (var tag in new[] { "floatingPriceTagBlackCoinsPrefab", "floatingPriceTagGemsPrefab", "fuseFailedLabelPrefab" }) {
				var p = Prefab(tag);
				Label(p.transform);
				Set(maker, tag, p);
			}
			Set(maker, "storeScreenPrefab", ScreenPrefab<StoreScreen>("StoreScreen"));
			Set(maker, "coinsStoreScreenPrefab", ScreenPrefab<CoinsStoreScreen>("CoinsStoreScreen"));

			s.hands = Make<TutorialHandManager>("TutorialHands");
			// Both hands start hidden with a one second wait, which is why the tests step just
			// over a second before checking a hand.
			foreach (var hand in new[] { "tapFussionBtn", "dragToFuse" }) {
				var root = new GameObject(hand);
				root.SetActive(false);
				Set(Get(s.hands, hand), "root", root);
				Set(Get(s.hands, hand), "waitTime", 1f);
			}
			var genie = Make<GenieDialogMng>("GenieDialogMng");
			s.dialog = Make<GenieDialog>("GenieDialog");
			Set(s.dialog, "bubble", new GameObject("Bubble"));
			Set(s.dialog, "label", Label(s.dialog.transform));
			Set(genie, "dialog", s.dialog);
			Set(Make<GenieUIPanel>("GenieUIPanel"), "tipText", Label(null));

			Fusion(s);

			// The button to the fusion scene, over the main screen.
			s.main = ScreenPrefab<ScreenCanvas>("MainScreen");
			var button = Prefab("GoToFusion");
			button.AddComponent<Animator>();
			Set(button.AddComponent<SoundEvent>(), "soundEvents", new[] { "sfx_press", "sfx_locked", "sfx_unlock" });
			s.button = button.AddComponent<GoToFussionScreenButton>();
			Set(s.button, "mainScreen", s.main);
			// Activated only once mainScreen and the sound events are set, since activation is
			// what starts the button.
			button.SetActive(true);

			// Two frames let the button settle before the main screen is pushed as the current
			// screen.
			Frames(0.2f);
			ScreenCanvas.AddScreen(s.main);
			return s;
		}

		// The fusion scene's parts: its screen, the camera's way there and the platform with its fuse button.
		static void Fusion(Scene s) {
			// The fusion screen with its labels and messages.
			s.fusionScreen = ScreenPrefab<FusionScreen>("FusionScreen");
			foreach (var label in new[] { "fusionProbLabel", "fusionFailProbLabel", "fusionRarityLabel", "successAvNameLabel" }) Set(s.fusionScreen, label, Label(s.fusionScreen.transform));
			// The success and fail roots are child GameObjects of the screen prefab.
			foreach (var root in new[] { "successRoot", "failRoot" }) Set(s.fusionScreen, root, Make<Transform>(root, s.fusionScreen.transform).gameObject);

			var transition = Make<FusionSceneTransition>("FusionSceneTransition");
			s.cameraRef = Make<Transform>("FusionCamera", null, 0, -20);
			Set(transition, "fusionScreenPrefab", s.fusionScreen);
			Set(transition, "cameraRef", s.cameraRef);
			// Every camera curve is linear from 0 to 1, so each move eases evenly over its
			// duration.
			foreach (var curve in new[] { "moveInCurve", "transitionZoomInCurve", "finalZoomInCurve", "moveOutCurve", "zoomOutCurve" }) Set(transition, curve, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));

			// The platform: four slots under the inventory of clouds.
			var platform = Prefab("FusionPlatform");
			// The platform sits at y -24, lower than the cameraRef at -20.
			platform.transform.localPosition = new Vector3(0, -24, 0);
			s.platform = platform.AddComponent<FusionPlatform>();
			// Four slots in a row with 3 units between them: x is -4.5, -1.5, 1.5 and 4.5.
			for (int i = 0; i < 4; i++) Make<AvatarSlot>("Slot" + i, platform.transform, 3 * i - 4.5f, 0);
			Set(s.platform, "cauldronAnimator", Make<Animator>("Cauldron", platform.transform));
			Set(s.platform, "backgroundAnimator", Make<Animator>("Background", platform.transform));
			var cloud = Prefab("BlueCloud", true).AddComponent<BlueVaseAvatarCloud>();
			Set(cloud, "priceLabel", Label(cloud.transform));
			var inventory = Prefab("Inventory", true).AddComponent<AvatarInventory>();
			Set(inventory, "cloudPrefab", cloud);
			Set(s.platform, "avatarInventoryPrefab", inventory.gameObject);
			Set(s.platform, "newAvatarStarterPos", Make<Transform>("NewAvatar", platform.transform));
			Set(s.platform, "storageVaseRefPos", Make<Transform>("StorageVase", platform.transform));
			Set(s.platform, "overlay", Make<SpriteRenderer>("FusionOverlay", platform.transform));
			s.fusioning = ScreenPrefab<ScreenCanvas>("FusioningScreen");
			Set(s.platform, "fusioningScreenPrefab", s.fusioning);
			// Activated last, after every member it reads has been set.
			platform.SetActive(true);

			s.fuse = Make<FusionButton>("FusionButton");
			s.fuse.gameObject.AddComponent<CanvasGroup>();
			Set(s.fuse, "gemsRoot", s.gemsRoot = Make<Transform>("Gems", s.fuse.transform));
			Set(s.fuse, "coinsRoot", s.coinsRoot = Make<Transform>("Coins", s.fuse.transform));
			Set(s.fuse, "addingShoppingCartPrice", true);
		}

		// Through the button, as a player does, then the screen's deploy; from a game being played it pauses.
		static Scene InFusion(string avatarId, int stock, bool pause = false) {
			var s = Build();
			// With pause on, the game is put in a DefendState first so there is a game in progress
			// to pause.
			Set(s.button, "pauseGame", pause);
			if (pause) GameManager.Instance.gameState = new DefendState();
			var settings = AvatarSettings.GetSettings(avatarId);
			UnlockManager.Instance.UnlockAvatar(settings.avatarPrefab);
			settings.stock = stock;
			// Both the unlock and the stock are needed for the avatar to appear as a cloud on the
			// platform; the 3 seconds that follow cover the camera move and the deploy.
			s.button.GetComponent<Button>().onClick.Invoke();
			Frames(3);
			return s;
		}

		// The start's own scene: on its main screen with every hand hidden; fusion, entered by the general UI's
		// button and left by the back key, gives that screen its fusion, settings and progress buttons back.
		[Fact]
		public void HostSceneStartsOnItsMainScreenAndGetsItsButtonsBackAfterFusion() {
			World.Fresh();
			// Runs the host program with argument "1" and expects exit code 0 and the start line
			// in the captured output.
			Assert.Equal(0, Host.Program.Run(new[] { "1" }));
			Assert.Contains("host: scene Main started on MainScreen: ", output.ToString());
			var main = (ScreenCanvas)Get(GameManager.Instance, "mainScreen");
			Assert.Same(main, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			// GetComponentsInChildren includes the object itself, so a single Transform means the
			// hand manager has no children at all.
			Assert.Single(TutorialHandManager.Instance.GetComponentsInChildren<Transform>());
			Assert.Empty(EngineHost.Errors);

			var s = new Scene();
			// The fusion parts and the camera references are added on top of the host's scene,
			// which does not have them.
			Fusion(s);
			var back = Make<BackButton>("Back", s.fusionScreen.transform);
			Make<Button>("Button", back.transform);
			GameManager.Instance.continueReferences.fusionCameraReference = Make<Transform>("FusionCameraRef", null, 0, -10);
			GameManager.Instance.continueReferences.cameraReference = Make<Transform>("CameraRef");
			Set(Make<GenieUIPanel>("GenieUIPanel"), "tipText", Label(null));
			var buttons = new[] { "fusionBtn", "settingsBtn", "progressBtn" }.Select(b => (GameObject)Get(GeneralUI.Instance, b)).ToArray();
			buttons[0].AddComponent<Animator>();
			var toFusion = buttons[0].AddComponent<GoToFussionScreenButton>();
			Set(toFusion, "mainScreen", main);
			// A brown avatar in stock makes the fusion button available.
			AvatarSettings.GetSettings("brown").stock = 1;
			EngineHost.Frame(0.1f);

			toFusion.GetComponent<Button>().onClick.Invoke();
			Frames(3);
			Assert.Same(s.fusionScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.All(buttons, b => Assert.False(b.activeSelf));

			// Escape acts as the back key and leaves fusion; another 3 seconds cover the way out.
			EngineHost.PressKey(KeyCode.Escape);
			Frames(3);
			Assert.Same(main, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.All(buttons, b => Assert.True(b.activeSelf));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FusionButtonIsLockedUntilAnAvatarIsAvailableThenUnlocksAndOpensTheFusionScene() {
			var s = Build(RuntimePlatform.Android);
			var button = s.button.GetComponent<Button>();
			var animator = s.button.GetComponent<Animator>();

			// Pressed while locked, it only shows the genie's message, which is cleared after 2.1
			// seconds.
			button.onClick.Invoke();
			Assert.Equal("Fusion is locked. Build higher to unlock it!", s.dialog.CurrentText);
			Frames(2.1f);
			Assert.Equal("", s.dialog.CurrentText);

			// An avatar in stock; the main screen entered again runs the unlock flow.
			AvatarSettings.GetSettings("brown").stock = 1;
			// Pushing and popping another screen makes the main screen current again, which
			// triggers the check for the unlock.
			ScreenCanvas.AddScreen(ScreenPrefab<ScreenCanvas>("Other"));
			ScreenCanvas.RemoveScreen();
			Assert.True(animator.GetBool("Available"));
			// The unlock animation follows about a second after Available, and the screen stays
			// locked for the two seconds the animation runs.
			Frames(1.1f);
			Assert.True(animator.GetBool("Unlock"));
			Assert.True(UIWidgetMaker.Instance.IsScreenLocked());
			Frames(2);
			Assert.False(UIWidgetMaker.Instance.IsScreenLocked());
			Frames(1);
			Assert.True(s.Hand("tapFussionBtn"));

			button.onClick.Invoke();
			// Opening fusion sends the FuseOpen menu event and hides the tap hand at once.
			Assert.Contains("SendEvent(Menu, FuseOpen", output.ToString());
			Assert.False(s.Hand("tapFussionBtn"));
			Assert.Equal(8, AvatarSettings.GetSettings("white").stock);
			Frames(2.1f);
			// The camera ends at the fusion cameraRef's height, compared to 3 decimal places.
			Assert.Equal(s.cameraRef.position.y, Camera.main.transform.position.y, 3);
			Assert.Same(s.fusionScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Frames(1.1f);
			Assert.True(s.Hand("dragToFuse"));
			// The shown unlock is stored under TOFUSIONBTN, so it is read from the reloaded
			// storage.
			Assert.True(Saved().Load<GoToFussionScreenButton.Memento>("TOFUSIONBTN").unlockedShown);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FourRaresShowTheOddsOfAnEpicAndThePriceOfItsFuseWithTheCart() {
			var s = InFusion("spotted", 3, true);
			// The paused entry stops time and leaves the main camera's overlay clear.
			Assert.Equal((0f, 0f), (Time.timeScale, ((SpriteRenderer)Get(CameraController.Instance, "overlay")).color.a));
			GoToFussionScreenButton.freeFuse = false;
			var cloud = s.Cloud("spotted");
			var tag = (Text)Get(cloud, "priceLabel");
			// While owned ones remain, the cloud's tag shows the stock, here "x3".
			Assert.Equal("x3", tag.text);

			// Three drags use up the stock of 3, after which the tag shows the price of 20. With
			// only three slots filled, the fuse button is shown but cannot be pressed.
			for (int i = 0; i < 3; i++) Drag(cloud, s.Slots[i].transform);
			EngineHost.Frame(0.1f);
			var group = s.fuse.GetComponent<CanvasGroup>();
			Assert.Equal((1f, false), (group.alpha, group.interactable));
			Assert.Equal("20", tag.text);

			// The fourth has none left in stock: it is bought with its blue jar.
			Drag(cloud, s.Slots[3].transform);
			EngineHost.Frame(0.1f);
			// With four rares, the odds read 67% against 33%, adding up to 100, and the target
			// rarity is Epic.
			Assert.Equal(("67%", "33%", "Epic"), (s.Text("fusionProbLabel"), s.Text("fusionFailProbLabel"), s.Text("fusionRarityLabel")));
			Assert.Equal((1f, true), (group.alpha, group.interactable));
			// The coin price of 500 and the gem price of 20, which includes the cart, appear under
			// the fuse button, and the stock stays at 0.
			Assert.Equal(("500", "20", 0), (s.coinsRoot.GetComponentInChildren<Text>().text, s.gemsRoot.GetComponentInChildren<Text>().text, AvatarSettings.GetSettings("spotted").stock));
			// A free fuse drops both prices to zero at the next swaps: the button lets its tags go back to the
			// pool once, so two tags made after are two.
			GoToFussionScreenButton.freeFuse = true;
			Drag(cloud, s.Slots[3].transform);
			Drag(cloud, s.Slots[3].transform);
			// Two gem tags made in a row are different objects, so the pool is not handing the
			// same one out twice.
			Assert.NotSame(UIWidgetMaker.Instance.MakeFloatingPriceTagGems(null), UIWidgetMaker.Instance.MakeFloatingPriceTagGems(null));
			GoToFussionScreenButton.freeFuse = false;

			// Leaving clears the slots: the owned go back to stock, the unpaid one leaves the cart.
			GeneralUI.Instance.Back();
			Assert.All(s.Slots, slot => Assert.True(slot.IsFree()));
			// The three owned spotted avatars return to stock and the gem cart is emptied.
			Assert.Equal((3, 0), (AvatarSettings.GetSettings("spotted").stock, GeneralUI.Instance.gemsUI.cartValue));
			Frames(2.2f);
			// After 2.2 seconds the camera is back at y 0 and time runs again.
			Assert.Equal((0f, 1f), (Camera.main.transform.position.y, Time.timeScale));
			Assert.Empty(EngineHost.Errors);
		}

		// Leaving while the way in still fades back from black clears the overlay.
		[Fact]
		public void LeavingDuringTheFadeInClearsTheOverlay() {
			var s = Build();
			var settings = AvatarSettings.GetSettings("brown");
			UnlockManager.Instance.UnlockAvatar(settings.avatarPrefab);
			settings.stock = 1;
			s.button.GetComponent<Button>().onClick.Invoke();
			// Only 2 seconds are stepped, against the 3 the other tests use, so Back comes while
			// the way in is still fading.
			Frames(2f);
			Assert.Same(s.fusionScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());

			GeneralUI.Instance.Back();
			Frames(2.2f);
			Assert.Equal(0f, ((SpriteRenderer)Get(CameraController.Instance, "overlay")).color.a);
			Assert.Empty(EngineHost.Errors);
		}

		/// <summary>
		/// Fills all four slots with the same avatar. With a stock of 4 every one is owned; with 3
		/// the fourth has to be bought.
		/// </summary>
		static Scene FourInSlots(string avatarId, int stock, bool freeFuse) {
			var s = InFusion(avatarId, stock);
			GoToFussionScreenButton.freeFuse = freeFuse;
			for (int i = 0; i < 4; i++) Drag(s.Cloud(avatarId), s.Slots[i].transform);
			return s;
		}

		[Fact]
		public void FirstFuseIsFreeAndSucceedsWithANewAvatarOfTheTargetRarity() {
			var s = FourInSlots("spotted", 4, true);
			var store = Services.GetInstance().GetStore();
			int coins = store.GetVCCount("coins");
			s.fuse.Fuse();
			// Fuse uses up the free fuse and shows the fusioning screen.
			Assert.False(GoToFussionScreenButton.freeFuse);
			Assert.Same(s.fusioning, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			// The animation runs until it calls FuseDone.
			Frames(1);
			Assert.False(s.Slots[0].IsFree());
			// FuseDone is called by hand because no animation event runs here.
			s.platform.FuseDone();
			Frames(0.2f);

			Assert.All(s.Slots, slot => Assert.True(slot.IsFree()));
			var wizard = AvatarSettings.GetSettings("wizard");
			// Four spotted avatars give a new wizard, now unlocked with a stock of 1, and the
			// coins stay unchanged because the fuse was free.
			Assert.Equal((true, 1), (UnlockManager.Instance.IsAvatarUnlocked(wizard), wizard.stock));
			Assert.Equal("Wizard Bunny", s.Text("successAvNameLabel"));
			Assert.Equal((1, coins), (s.platform.memento.fusedAvatars, store.GetVCCount("coins")));
			// Once the new avatar has been shown, the platform is back with the new avatar's cloud.
			Frames(2.1f);
			Assert.Same(s.fusionScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.NotNull(s.Cloud("wizard"));
			var storage = Saved();
			// Both the fused count and the wizard's stock survive a save and restart.
			Assert.Equal((1, 1), (storage.Load<FusionPlatform.Memento>("FusionPlatformMemento").fusedAvatars, storage.Load<AvatarSettings.Memento>("AvatarSettings").avatars.Find(a => a.id == "wizard").stock));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PaidFuseOpensTheStoreWhenShortAndGoesOnOnceTheAmountsAreMet() {
			var s = FourInSlots("spotted", 3, false);
			var store = Services.GetInstance().GetStore();
			s.fuse.Fuse();
			var screen = Object.FindObjectOfType<StoreScreen>();
			// Short on both currencies, the fuse opens the store asking for 500 coins and 20 gems,
			// the same amounts shown on the button.
			Assert.Equal((500.0, 20.0), ((double)Get(screen, "requiredCoins"), (double)Get(screen, "requiredGems")));

			// The coins and gems are granted and then spent down to 0 when Back is pressed, so the
			// fuse goes on at once with the cauldron set to Success.
			CoinGiver.Instance.GiveCoins(500);
			CoinGiver.Instance.GiveGems(20);
			GeneralUI.Instance.Back();
			Assert.Equal((0, 0), (store.GetVCCount("coins"), store.GetVCCount("gems")));
			Assert.Same(s.fusioning, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.True(((Animator)Get(s.platform, "cauldronAnimator")).GetBool("Success"));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FailedFuseShowsTheFailMessageAndRestoresThePlatformAfterThreeSeconds() {
			var s = FourInSlots("spotted", 4, true);
			s.platform.memento.fusedAvatars = 10;
			// The roll gives 0.77, over the odds of 0.67.
			UnityEngine.Random.InitState(2);
			s.fuse.Fuse();
			s.platform.FuseDone();
			EngineHost.Frame(0.1f);
			Assert.True(((GameObject)Get(s.Screen, "failRoot")).activeSelf);
			Assert.False(s.Slots[0].IsFree());
			// The fail message holds for just under 3 seconds; after 3.1 in all the fusion screen
			// is back with the spotted avatars.
			Frames(2.8f);
			Assert.Same(s.fusioning, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Frames(0.3f);
			Assert.Same(s.fusionScreen, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.NotNull(s.Cloud("spotted"));
			// A failed fuse does not add to the fused count.
			Assert.Equal(10, s.platform.memento.fusedAvatars);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void OddsAndPricesFollowTheRanksOfTheAvatarsInTheSlots() {
			var s = Build();
			AvatarSettings.GetSettings("white").stock = 4;
			UnlockManager.Instance.UnlockAvatar(AvatarPrefab("king"));
			AvatarSettings.GetSettings("king").stock = 4;
			GoToFussionScreenButton.freeFuse = false;
			s.button.GetComponent<Button>().onClick.Invoke();
			Frames(3);
			// Gathers, in one tuple, the success probability, the target rarity and the coin and
			// gem costs of the slots as they stand.
			Func<(float, Avatar.AvatarRarity, int, int)> odds = () => (s.platform.GetSuccessProb(), s.platform.GetSuccessAvatarRarity(), s.platform.CalculateCost("coins", true), s.platform.CalculateCost("gems", true));

			// Basic counts as Common: four whites aim at Rare with 22 of its 25.
			for (int i = 0; i < 4; i++) Drag(s.Cloud("white"), s.Slots[i].transform);
			// 22 of 25 is an 0.88 chance of success.
			Assert.Equal((22f / 25, Avatar.AvatarRarity.Rare, 250, 0), odds());
			// A legendary counts its value as material: with three whites, 305 of 1154. The white it
			// displaced went back to stock.
			Drag(s.Cloud("king"), s.Slots[0].transform);
			// The king's value and the three whites together give 305 of 1154, about 0.26, and the
			// target becomes Legendary.
			Assert.Equal((305f / 1154, Avatar.AvatarRarity.Legendary, 1000, 0), odds());
			Assert.Equal(1, AvatarSettings.GetSettings("white").stock);
			// Four legendaries reach the basis and no more.
			for (int i = 1; i < 4; i++) Drag(s.Cloud("king"), s.Slots[i].transform);
			Assert.Equal((1f, Avatar.AvatarRarity.Legendary, 1000, 0), odds());
			// Empty, the target is Basic, which has no fuse product.
			GeneralUI.Instance.Back();
			// Back empties the slots, giving a probability of -1 and no costs, and returns every
			// white and king to stock.
			Assert.Equal((-1f, Avatar.AvatarRarity.Basic, 0, 0), odds());
			Assert.Equal((4, 4), (AvatarSettings.GetSettings("white").stock, AvatarSettings.GetSettings("king").stock));
			Frames(1.1f);
			Assert.Empty(EngineHost.Errors);
		}

		/// <summary>
		/// Takes a cloud from the pool and gives it the avatar prefab of the given id.
		/// </summary>
		static T Spawn<T>(GameObject prefab, string avatarId) where T : AvatarCloud {
			var cloud = Pool.Instantiate(prefab).GetComponent<T>();
			cloud.SetAvatarPrefab(AvatarPrefab(avatarId));
			return cloud;
		}

		[Fact]
		public void OrangeVaseCloudPlacesItsAvatarFacingRightAndGoesBackToThePool() {
			Basics();
			var cloudSlot = Make<CloudSlot>("CloudSlot", null, -2, 3);
			var slot = Make<AvatarSlot>("Slot", null, 2, -2);
			var prefab = Prefab("OrangeCloud");
			prefab.AddComponent<Animator>();
			prefab.AddComponent<SmoothFollow>();
			prefab.AddComponent<OrangeVaseAvatarCloud>();
			(Avatar, Avatar) swapped = (null, null);
			Action<Avatar, Avatar> onSwap = (a, b) => swapped = (a, b);
			GameEventDispatcher.OnAvatarSwapped += onSwap;
			try {
				var cloud = Spawn<OrangeVaseAvatarCloud>(prefab, "brown");
				cloud.Generate(cloudSlot);
				var avatar = cloud.GetComponentInChildren<Avatar>();
				// Generate records the orange vase as the avatar's origin and puts the cloud in
				// the cloud slot.
				Assert.Equal((Avatar.Origin.orangeVase, cloud.gameObject), (avatar.origin, cloudSlot.cloud));
				// The art is flipped to face left, so the test can check that placing it turns it
				// back to face right.
				avatar.art.transform.localScale = new Vector3(-1, 1, 1);

				Drag(cloud, slot.transform);
				Assert.Equal((avatar, avatar, null), (slot.Avatar, swapped.Item1, swapped.Item2));
				Assert.Equal((1f, true), (avatar.art.transform.localScale.x, avatar.GetComponent<Collider>().enabled));
				// Once placed, the cloud is deactivated, and that returns it to the pool; the next
				// Spawn hands back the same instance.
				Assert.False(cloud.gameObject.activeSelf);

				// The same avatar from an orange vase only ends the drag.
				var same = Spawn<OrangeVaseAvatarCloud>(prefab, "brown");
				Assert.Same(cloud, same);
				same.Generate(cloudSlot);
				Drag(same, slot.transform);
				// Dropping the avatar that is already in the slot changes nothing and leaves the
				// cloud active.
				Assert.Equal((avatar, true), (slot.Avatar, same.gameObject.activeSelf));

				// Another takes the place; the one it displaced is taken away on a cloud.
				var other = Spawn<OrangeVaseAvatarCloud>(prefab, "white");
				other.Generate(cloudSlot);
				var white = other.GetComponentInChildren<Avatar>();
				Drag(other, slot.transform);
				Assert.Equal((white, white, avatar), (slot.Avatar, swapped.Item1, swapped.Item2));
				Frames(1.1f);
				// Unity's == reports a destroyed object as null, so this checks that the displaced
				// avatar was destroyed once its cloud took it away.
				Assert.True(avatar == null);
			} finally {
				GameEventDispatcher.OnAvatarSwapped -= onSwap;
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void RewardCloudFollowsItsSlotWithTheNameAboveTheRarityAndIgnoresDrops() {
			Basics();
			var prefab = Prefab("RewardCloud");
			prefab.AddComponent<SmoothFollow>();
			var reward = prefab.AddComponent<RewardAvatarCloud>();
			reward.nameLabelPivot = Make<Transform>("Name", prefab.transform);
			reward.rarityLabelPivot = Make<Transform>("Rarity", prefab.transform, 0, -1);
			reward.sparks = Make<ParticleSystem>("Sparks", prefab.transform);
			var cloud = Spawn<RewardAvatarCloud>(prefab, "wizard");
			var slot = Make<AvatarSlot>("Slot", null, -3, -3);

			// Generate follows a target at (3, 2) and tints the sparks red.
			cloud.Generate(Make<Transform>("RewardSlot", null, 3, 2), new Color(1, 0, 0, 1), null);
			// The pivots were made 1 unit apart, so Generate has moved the name to 1.5 above the
			// rarity.
			Assert.Equal(1.5f, cloud.nameLabelPivot.position.y - cloud.rarityLabelPivot.position.y, 3);
			Assert.Equal(1f, cloud.sparks.startColor.r);
			Frames(3);
			Assert.Equal(3, cloud.transform.position.x, 3);

			var avatar = cloud.GetComponentInChildren<Avatar>();
			Drag(cloud, slot.transform);
			// A drop on a slot is ignored: the slot stays free and the avatar stays under the
			// cloud.
			Assert.True(slot.IsFree());
			Assert.Same(cloud.transform, avatar.transform.parent);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void AvatarStateHoldsItsAvatarAnimatorAndColliderAndEntersAndExitsAtOnce() {
			Basics();
			var avatar = Pool.Instantiate(AvatarPrefab("white").gameObject).GetComponent<Avatar>();
			var state = new AvatarState();
			state.Initialize(avatar);
			Assert.Equal((avatar, avatar.GetComponent<Animator>(), avatar.GetComponent<Collider>()), (state.avatar, (Animator)Get(state, "animator"), (Collider)Get(state, "collider")));
			// Both enumerators end on their first MoveNext, so entering and exiting take no
			// frames.
			Assert.False(state.OnEnter().MoveNext());
			Assert.False(state.OnExit().MoveNext());
		}

		[Fact]
		public void AvatarsClonedFromOnePrefabFallEachThroughItsOwnState() {
			Basics();
			var one = Pool.Instantiate(AvatarPrefab("white").gameObject).GetComponent<Avatar>();
			var other = Pool.Instantiate(AvatarPrefab("white").gameObject).GetComponent<Avatar>();
			AvatarState State(Avatar avatar) => (AvatarState)Get(avatar, "state");
			((Animator)Get(State(one), "animator")).SetTrigger(Animator.StringToHash("FuseFail"));
			Assert.Equal((one, other), (State(one).avatar, State(other).avatar));
			Assert.Equal((true, false), (one.animator.GetBool("FuseFail"), other.animator.GetBool("FuseFail")));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
