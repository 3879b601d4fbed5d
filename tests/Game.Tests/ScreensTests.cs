/*
 * Drives the game's screen classes in a headless scene. MakeScene rebuilds the bootstrap objects
 * of the main scene: platform services, the general UI with its gem and coin counters, the widget
 * maker with the store screen prefabs, the coin giver and the unlock manager. Each test then
 * pushes screens through ScreenCanvas, steps frames and asserts on texts, events, balances and
 * what is shown. Prefabs are built inactive so their components do not wake until instantiated,
 * and every test ends by checking that the engine logged no errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests {
	public class ScreensTests {
		static GameObject Child(GameObject parent, string name) {
			var go = new GameObject(name);
			// Passing false keeps the child's local values, so it sits in its parent's space.
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static Text Label(GameObject parent, string name) {
			return Child(parent, name).AddComponent<Text>();
		}

		// A screen prefab: inactive, as a prefab asset never runs.
		static T ScreenPrefab<T>(string name, bool currency = true, bool store = true, bool nextUnlock = true) where T : ScreenCanvas {
			var go = new GameObject(name);
			go.SetActive(false);
			var screen = go.AddComponent<T>();
			// Only SimpleScreenCanvas has requiredButtons; the flags choose which general UI parts
			// stay shown with the screen, as the back button test shows with currency off hiding
			// the coins counter.
			if (screen is SimpleScreenCanvas simple) simple.requiredButtons = new RequiredButtons { currency = currency, store = store, nextUnlock = nextUnlock };
			return screen;
		}

		static GameObject WidgetPrefab<T>(string name) where T : Component {
			var go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<T>();
			return go;
		}

		/// <summary>
		/// Holds what the tests read back: the general UI, the widget maker, the two store prefabs
		/// and the Text components that the gem and coin counters write to.
		/// </summary>
		class Scene {
			public GeneralUI ui;
			public UIWidgetMaker widgets;
			public StoreScreen store;
			public CoinsStoreScreen coinsStore;
			public Text coins, gems;

			/// <summary>
			/// Reads the counter's coinsText field by name through Get.
			/// </summary>
			public Text Counter(CurrencyUI counter) => (Text)Get(counter, "coinsText");
			public GameObject Part(string name) => (GameObject)Get(ui, name);
		}

		// The bootstrap objects the screens reach, as the main scene has them, with their widget prefabs.
		static Scene MakeScene(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
			World.Fresh(platform);
			var s = new Scene();
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			var root = new GameObject("GeneralUI");
			// The root stays inactive while its counters and parts are wired, so GeneralUI wakes
			// with every field already set when it is activated below.
			root.SetActive(false);
			s.ui = root.AddComponent<GeneralUI>();
			s.ui.gemsUI = Counter(Child(root, "Gems").AddComponent<CurrencyUI>(), CurrencyUI.CurrencyType.gems, out s.gems);
			s.ui.coinsUI = Counter(Child(root, "Coins").AddComponent<CoinsUI>(), CurrencyUI.CurrencyType.coins, out s.coins);
			// Each name becomes an empty child set on the GeneralUI field of that name; tests
			// check its activeSelf to see what a screen keeps shown.
			foreach (var part in new[] { "storeBtn", "nextUnlock", "fusionBtn", "settingsBtn", "progressBtn" }) Set(s.ui, part, Child(root, part));
			root.SetActive(true);

			s.widgets = new GameObject("UIWidgetMaker").AddComponent<UIWidgetMaker>();
			s.widgets.canvas = s.widgets.gameObject.AddComponent<Canvas>();
			s.store = ScreenPrefab<StoreScreen>("Store");
			// The store prefab holds one buy button for gemsPack1 with a price label, which the
			// store test reads once the listing arrives.
			var buy = Child(s.store.gameObject, "Gems1").AddComponent<BuyCurrencyButton>();
			Set(buy, "product", "gemsPack1");
			Set(buy, "priceText", Label(buy.gameObject, "Price"));
			s.coinsStore = ScreenPrefab<CoinsStoreScreen>("CoinsStore");
			Set(s.coinsStore, "packsText", Label(s.coinsStore.gameObject, "Packs"));
			Set(s.coinsStore, "gemsText", Label(s.coinsStore.gameObject, "Gems"));
			// The widget maker opens the store screens from these two prefabs.
			Set(s.widgets, "storeScreenPrefab", s.store);
			Set(s.widgets, "coinsStoreScreenPrefab", s.coinsStore);

			new GameObject("CoinGiver").AddComponent<CoinGiver>();
			new GameObject("UnlockManager").AddComponent<UnlockManager>();
			// Two frames let the new components run their start-up before the test begins.
			Frames(2);
			return s;
		}

		/// <summary>
		/// Wires the counter's text and final position child; the out Text is the one the tests
		/// compare against.
		/// </summary>
		static CurrencyUI Counter(CurrencyUI counter, CurrencyUI.CurrencyType type, out Text text) {
			counter.currencyType = type;
			Set(counter, "coinsText", text = counter.gameObject.AddComponent<Text>());
			Set(counter, "finalCoinsPos", Child(counter.gameObject, "FinalPos").transform);
			return counter;
		}

		/// <summary>
		/// The store the services built for the platform chosen in MakeScene.
		/// </summary>
		static IStore Store() => Services.GetInstance().GetStore();

		[Fact]
		public void ShoppingCartShowsTheCartOnTheCountersAndChecksOutThroughTheStore() {
			var s = MakeScene();
			CoinGiver.Instance.GiveGems(100);
			CoinGiver.Instance.GiveCoins(1000);
			// With interactiveCurrency on, the cart's contents show on the counters before
			// checkout; the flag is static, so finally turns it off again.
			ShoppingCart.interactiveCurrency = true;
			try {
				var cart = new ShoppingCart();
				cart.AddProduct("ingame.coins1");
				cart.AddProduct("ingame.coins1");
				cart.AddProduct("boost.fusion_common");
				// Two coin packs at 10 gems each take 100 gems to 80, and the common fusion boost
				// at 100 coins takes 1000 to 900.
				Assert.Equal(("80", "900"), (s.gems.text, s.coins.text));

				// The balance less the cart is 900 coins, short of the 1000 a legendary boost
				// costs; counting the common boost's 100 back reaches exactly 1000.
				Assert.False(cart.CanPurchase("boost.fusion_legendary"));
				Assert.True(cart.CanPurchase("boost.fusion_legendary", "boost.fusion_common"));
				// Removing a product that is not in the cart leaves the prices at 20 gems and 100
				// coins.
				cart.RemoveProduct("boost.fusion_rare");
				Assert.Equal((20, 100), (cart.gemsPrice, cart.coinsPrice));

				var bought = new List<string>();
				// Checkout buys each product through the store and reports the bought and failed
				// SKUs; the order is not fixed, so the list is sorted before comparing.
				cart.Checkout((success, failed) => {
					foreach (string sku in success) bought.Add(sku);
					Assert.Equal(0, failed.Count);
				});
				bought.Sort();
				Assert.Equal(new[] { "boost.fusion_common", "ingame.coins1", "ingame.coins1" }, bought);
				Assert.Empty(cart.GetProducts());
				// 1000 coins less 100 plus two packs of 1000 gives 2900, and the gems stay at 80.
				Assert.Equal((80, 2900), (Store().GetVCCount("gems"), Store().GetVCCount("coins")));
				Assert.Equal(("80", "2900"), (s.gems.text, s.coins.text));

				// Short of coins: nothing is bought and the callback never runs.
				for (int i = 0; i < 3; i++) cart.AddProduct("boost.fusion_legendary");
				// Three legendary boosts at 1000 cost 3000 against 2900 coins, so checkout buys
				// nothing and keeps the cart.
				cart.Checkout((success, failed) => throw new InvalidOperationException());
				Assert.Equal((3, 2900), (cart.GetProducts().Count, Store().GetVCCount("coins")));
				// The counter shows the balance less the cart: 2900 − 3000 = −100.
				Assert.Equal("-100", s.coins.text);

				// Clean empties the cart, and the counters go back to the real balances.
				cart.Clean();
				Assert.Empty(cart.GetProducts());
				Assert.Equal(("80", "2900"), (s.gems.text, s.coins.text));
				Assert.Empty(EngineHost.Errors);
			} finally {
				ShoppingCart.interactiveCurrency = false;
			}
		}

		[Fact]
		public void GoToStoreScreenAnswersAtOnceOrOpensTheStoreThatCoversTheNeed() {
			var s = MakeScene();
			CoinGiver.Instance.GiveGems(50);
			var events = new List<string>();
			// Each dispatcher event records its name, so the list shows the order in which they
			// fire.
			Action gems = () => events.Add("gems"), coins = () => events.Add("coins"), close = () => events.Add("close");
			Action<bool> open = b => events.Add("open");
			GameEventDispatcher.OnNotEnoughGems += gems;
			GameEventDispatcher.OnNotEnoughCoins += coins;
			GameEventDispatcher.OnOpenStoreScreen += open;
			GameEventDispatcher.OnCloseStoreScreen += close;
			try {
				var answers = new List<bool>();
				// 50 gems are needed and 50 are held, so the callback answers true at once and no
				// screen opens.
				StoreScreen.GoToStoreScreen(0, 50, answers.Add);
				Assert.Equal(new[] { true }, answers);
				Assert.Null(ScreenCanvas.GetCurrentScreenCanvasPrefab());

				// The billing's listing, as it comes at start.
				UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendProductListing", "{\"sku\": \"" + StoreParams.GetSKU("gemsPack1") + "\", \"displayPrice\": \"0,99 €\", \"price\": 0.99, \"currency\": \"EUR\"}");
				// 80 gems are needed against 50 held, so the not-enough-gems event fires and then
				// the store opens.
				StoreScreen.GoToStoreScreen(0, 80, answers.Add);
				Assert.Same(s.store, ScreenCanvas.GetCurrentScreenCanvasPrefab());
				Assert.Equal(new[] { "gems", "open" }, events);
				// One frame lets the opened store fill its buy button's price from the listing.
				Frames(1);
				var price = (Text)Get(UnityEngine.Object.FindObjectOfType<StoreScreen>().GetComponentInChildren<BuyCurrencyButton>(), "priceText");
				Assert.Equal("0,99 €", price.text);
				// Giving the missing 30 gems before closing makes the pending callback answer true
				// on close.
				CoinGiver.Instance.GiveGems(30);
				ScreenCanvas.RemoveScreen();
				Assert.Equal(new[] { true, true }, answers);
				Assert.Equal("close", events[2]);

				// 1500 coins are two packs of 1000 for 20 gems, which the 80 gems cover.
				events.Clear();
				StoreScreen.GoToStoreScreen(1500, 0, answers.Add);
				Assert.Same(s.coinsStore, ScreenCanvas.GetCurrentScreenCanvasPrefab());
				Assert.Equal(new[] { "coins" }, events);
				var coinsStore = UnityEngine.Object.FindObjectOfType<CoinsStoreScreen>();
				Assert.Equal(("2", "20"), (((Text)Get(coinsStore, "packsText")).text, ((Text)Get(coinsStore, "gemsText")).text));
				// Buying spends 20 of the 80 gems for 2000 coins, and the pending callback answers
				// true.
				coinsStore.Buy();
				Assert.Equal((2000, 60), (Store().GetVCCount("coins"), Store().GetVCCount("gems")));
				Assert.Equal(new[] { true, true, true }, answers);

				Assert.NotNull(Store().GetProductListing(StoreParams.GetSKU("gemsPack1")));
				// An unknown product name throws instead of giving a SKU.
				Assert.Throws<Exception>(() => StoreParams.GetSKU("gemsPack9"));
				Assert.Empty(EngineHost.Errors);
			} finally {
				GameEventDispatcher.OnNotEnoughGems -= gems;
				GameEventDispatcher.OnNotEnoughCoins -= coins;
				GameEventDispatcher.OnOpenStoreScreen -= open;
				GameEventDispatcher.OnCloseStoreScreen -= close;
			}
		}

		[Fact]
		public void CoinsCounterFollowsTheStoreAndCountsUpToTheBalance() {
			var s = MakeScene();
			CoinGiver.Instance.GiveCoins(500);
			Assert.Equal("500", s.coins.text);
			// Buying the common fusion boost through the store costs 100 coins, and the counter
			// follows at once.
			Store().StartPurchase("boost.fusion_common");
			Assert.Equal("400", s.coins.text);

			// With real-time updates off, the counter keeps its shown value until UpdateCurrency
			// steps it.
			s.ui.coinsUI.updateInRealTime = false;
			CoinGiver.Instance.GiveCoins(100);
			Assert.Equal("400", s.coins.text);
			s.ui.coinsUI.UpdateCurrency(60);
			Assert.Equal("460", s.coins.text);
			// The second step stops at the 500 balance instead of going on to 520.
			s.ui.coinsUI.UpdateCurrency(60);
			Assert.Equal("500", s.coins.text);

			s.ui.coinsUI.updateInRealTime = true;
			CoinGiver.Instance.GiveCoins(11845);
			// 500 + 11845 = 12345 coins, which the counter shortens to 12.3k.
			Assert.Equal("12.3k", s.coins.text);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void CurrencyIconsCarryTheirShareToTheCounter() {
			var s = MakeScene();
			var itemPrefab = WidgetPrefab<TweenWorldPosition>("CoinIcon");
			itemPrefab.AddComponent<UiCurrencyItem>();
			var go = Child(s.widgets.gameObject, "Reward");
			var controller = go.AddComponent<UiCurrencyItemsController>();
			Set(controller, "uiCurrencyItemPrefab", itemPrefab.GetComponent<UiCurrencyItem>());
			// Waves pick the icon count from the amount: 10 coins pass the first wave's threshold
			// of 1 but not the second's 50, so 3 icons are made.
			Set(controller, "waves", new[] { new UiCurrencyItemsController.CurrencyWave { amountNeeded = 1, itemsCount = 3 }, new UiCurrencyItemsController.CurrencyWave { amountNeeded = 50, itemsCount = 9 } });
			Set(controller, "currencyText", Label(go, "Amount"));
			// The counter is held at 0 so that only the landing icons raise it.
			s.ui.coinsUI.updateInRealTime = false;
			CoinGiver.Instance.GiveCoins(10);
			Assert.Equal("0", s.coins.text);

			controller.GiveCurrency(10, CurrencyUI.CurrencyType.coins);
			Frames(10, 0.1f);
			var icons = s.widgets.GetComponentsInChildren<UiCurrencyItem>();
			// The 10 coins are split over 3 icons as 3, 3 and 4, with the remainder on the last.
			Assert.Equal(new[] { 3, 3, 4 }, Array.ConvertAll(icons, i => (int)Get(i, "amount")));
			// Each icon that has landed has added its share, and only that.
			while (controller) {
				// The loop ends once the controller destroys itself, since a destroyed object
				// tests false; an icon counts as landed once it is inactive.
				int landed = 0;
				foreach (var icon in icons) if (!icon.gameObject.activeSelf) landed += (int)Get(icon, "amount");
				Assert.Equal(landed.ToString(), s.coins.text);
				EngineHost.Frame(0.02f);
			}
			Assert.Equal("10", s.coins.text);
			Assert.All(icons, i => Assert.False(i.gameObject.activeSelf));

			// A zero amount is refused: GiveCurrency returns 0, and the controller is gone after
			// one frame.
			var refused = new GameObject("Refused").AddComponent<UiCurrencyItemsController>();
			Assert.Equal(0f, refused.GiveCurrency(0, CurrencyUI.CurrencyType.coins));
			Frames(1);
			// The overloaded == is true for a destroyed object, which a plain reference null check
			// would not see.
			Assert.True(refused == null);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void BackButtonBindsTheBackKeyWhileItsScreenIsShown() {
			var s = MakeScene();
			// currency: false makes the screen hide the coins counter while it is shown.
			var prefab = ScreenPrefab<GameplayScreen>("Settings", currency: false);
			var back = Child(prefab.gameObject, "Back").AddComponent<BackButton>();
			Child(back.gameObject, "Button").AddComponent<Button>();
			int previous = 0;
			Action previousAction = () => previous++;
			// This action must come back when the screen closes, and it must never run.
			Services.GetInstance().SetBackKeyAction(previousAction);

			var screen = ScreenCanvas.AddScreen(prefab);
			// Adding a screen starts a transition that three frames finish.
			Assert.True(ScreenCanvas.InTransition());
			Frames(3);
			Assert.False(ScreenCanvas.InTransition());
			Assert.False(s.ui.coinsUI.gameObject.activeSelf);
			// While the screen is shown, the back key runs the back button's own action.
			Assert.NotSame(previousAction, Services.GetInstance().GetBackKeyAction());

			// A locked screen ignores the back key.
			s.widgets.LockScreen(true);
			EngineHost.PressKey(KeyCode.Escape);
			Frames(3);
			Assert.Same(prefab, ScreenCanvas.GetCurrentScreenCanvasPrefab());

			s.widgets.LockScreen(false);
			EngineHost.PressKey(KeyCode.Escape);
			Frames(1);
			// Unlocked, one Escape removes the screen at once and restores the earlier back
			// action; the object itself is destroyed a few frames later.
			Assert.Null(ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.Same(previousAction, Services.GetInstance().GetBackKeyAction());
			Frames(3);
			Assert.True(screen == null);
			Assert.Equal(0, previous);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void SwitchButtonsOpenTheirScreenOrPauseWithIt() {
			var s = MakeScene();
			var gm = new GameObject("GameManager").AddComponent<GameManager>();
			var settings = ScreenPrefab<GameplayScreen>("Settings");
			var main = ScreenPrefab<GameplayScreen>("Main");
			Child(main.gameObject, "Slide").AddComponent<UIObjectTransitionController>();

			var open = new GameObject("Open").AddComponent<SwitchScreenCanvasBtn>();
			Set(open, "screen", settings);
			// pauseGame only stops time in some game states; here, with no state chosen, timeScale
			// stays 1.
			Set(open, "pauseGame", true);
			Frames(1);
			open.GetComponent<Button>().onClick.Invoke();
			Assert.Same(settings, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.Equal(1f, Time.timeScale);
			ScreenCanvas.RemoveScreen();

			// In BuildState the same click sets timeScale to 0, and closing the screen brings it
			// back to 1 two frames later.
			gm.ChangeState<BuildState>();
			open.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(0f, Time.timeScale);
			ScreenCanvas.RemoveScreen();
			Frames(2);
			Assert.Equal(1f, Time.timeScale);

			// The genie's vases, locked for a moment by the button in the main screen.
			var genieGo = new GameObject("Genie");
			genieGo.SetActive(false);
			var genie = genieGo.AddComponent<RegularGenie>();
			genie.vases = genieGo.AddComponent<Vases>();
			var vase = Child(genieGo, "Vase").AddComponent<Vase>();
			genie.vases.vaseSlots.Add(new Vases.VaseSlot { vase = vase });
			// currentGenie is static, so the test clears it at the end.
			Genie.currentGenie = genie;

			var inMain = new GameObject("InMain").AddComponent<SwitchScreenCanvasBtnInMain>();
			Set(inMain, "screen", settings);
			Set(inMain, "mainScreenPrefab", main);
			Frames(1);
			var click = inMain.GetComponent<Button>().onClick;
			// With the main screen not shown, the click opens nothing.
			click.Invoke();
			Assert.Null(ScreenCanvas.GetCurrentScreenCanvasPrefab());

			ScreenCanvas.AddScreen(main);
			// Right after the main screen is added, the click still opens nothing.
			click.Invoke();
			Assert.Same(main, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Frames(3);
			// Nor does it while the screen is locked.
			s.widgets.LockScreen(true);
			click.Invoke();
			Assert.Same(main, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			s.widgets.LockScreen(false);

			// In ContinueState the click opens the settings screen and locks the genie's vase for
			// a few frames.
			gm.ChangeState<ContinueState>();
			click.Invoke();
			Assert.Same(settings, ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.True((bool)Get(vase, "locked"));
			Frames(3);
			Assert.False((bool)Get(vase, "locked"));
			Genie.currentGenie = null;
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void GameOverScreenShowsTheRoundAndPlaysTheReward() {
			// Console output is captured to read the design event the reward button sends; finally
			// restores the console.
			var console = Console.Out;
			var output = new StringWriter();
			var s = MakeScene(RuntimePlatform.Android);
			try {
				Console.SetOut(output);
				var towerGo = new GameObject("Tower");
				// The tower stays inactive until all its fields are set, then wakes with them.
				towerGo.SetActive(false);
				var tower = towerGo.AddComponent<Tower>();
				var section = new GameObject("Section");
				section.AddComponent<SpriteRenderer>();
				section.SetActive(false);
				Set(tower, "sectionPrefab", section);
				Set(tower, "sectionMaterial", new Material(null));
				Set(tower, "builtSectionsParent", Child(towerGo, "Built").transform);
				Set(tower, "sections", new[] { new Tower.Section { sprite = new Sprite() } });
				Set(tower, "buildParticles", new ParticleSystem[0]);
				Set(tower, "ground", Child(towerGo, "Ground"));
				Set(tower, "rocks", new GameObject[0]);
				tower.towerTop = Child(towerGo, "Top").transform;
				tower.avatarSlots = Child(towerGo, "Slots").transform;
				towerGo.SetActive(true);
				new GameObject("GameManager").AddComponent<GameManager>().tower = tower;
				tower.SetInitialHeight(10);
				// Three sections on a start height of 10 make the 13 that the screen reads.
				for (int i = 0; i < 3; i++) tower.AddSection();

				var prefab = ScreenPrefab<GameOverScreen>("GameOver");
				var go = prefab.gameObject;
				prefab.towerHeightObject = Child(go, "Height");
				prefab.towerHeightObject.AddComponent<RectTransform>();
				var rewardPos = Child(go, "RewardPos").AddComponent<RectTransform>();
				rewardPos.anchoredPosition3D = new Vector3(0, 200, 0);
				// Each name becomes a Text child set on the screen field of that name.
				foreach (var label in new[] { "jarLabel", "towerHeight", "nextUnlockText" }) Set(prefab, label, Label(go, label));
				Set(prefab, "towerHeightRewardPosition", rewardPos);
				Set(prefab, "towerHeightTransitionDuration", 0.5f);
				Set(prefab, "transitionCurve", new AnimationCurve());
				Set(prefab, "nextUnlockImage", Child(go, "Gem").AddComponent<Image>());
				var sprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
				Set(prefab, "unlockGemSprites", sprites);
				foreach (var part in new[] { "nextUnlock", "counterObject", "awesomeBtn" }) Set(prefab, part, Child(go, part));
				Set(prefab, "onRewardAppear", new UnityEvent());
				Set(prefab, "OnRewardApperFinish", new UnityEvent());
				Set(prefab, "jarNames", new[] { "reward.jar0", "reward.jar1", "reward.jar2", "reward.jar3" });

				var screen = ScreenCanvas.AddScreen(prefab);
				Frames(1);
				Text Text(string name) => (Text)Get(screen, name);
				// 13 high from 10: 3 this round, the grey bunny (Common) unlocks at 15.
				Assert.Equal(("3", "2"), (Text("towerHeight").text, Text("nextUnlockText").text));
				// The gem sprite is chosen from unlockGemSprites for the next unlock; here it is
				// index 1.
				Assert.Same(sprites[1], ((Image)Get(screen, "nextUnlockImage")).sprite);
				Assert.Same(screen, GameOverScreen.Current);
				// Level 2 takes reward.jar2 from jarNames and puts its localized name into the jar
				// label.
				screen.SetLabelJarLevel(2, new Color(1, 0, 0, 1));
				Assert.Equal("You won a Silver Jar!", Text("jarLabel").text);
				Assert.True(s.Part("storeBtn").activeSelf && s.Part("nextUnlock").activeSelf && s.ui.gemsUI.gameObject.activeSelf);

				screen.RewardAppear();
				// The reward hides the general UI's store button, its next unlock and both
				// counters.
				Assert.False(s.Part("storeBtn").activeSelf || s.Part("nextUnlock").activeSelf || s.ui.gemsUI.gameObject.activeSelf || s.ui.coinsUI.gameObject.activeSelf);
				Frames(8);
				// Eight frames end the transition with the height object at the reward position's
				// y of 200.
				Assert.Equal(200f, screen.towerHeightObject.transform.localPosition.y, 3);

				screen.AwesomeBtnPress();
				Assert.False(((GameObject)Get(screen, "awesomeBtn")).activeSelf);
				// The awesome button hides itself and sends a design event with value 0.
				Assert.Contains("SendDesignEvent(Jar:GameOver:Awesome, 0)", output.ToString());

				// With every avatar unlocked there is no next unlock, so that part hides on the
				// next frame.
				foreach (var settings in AvatarSettings.All) settings.unlocked = true;
				Frames(1);
				Assert.False(((GameObject)Get(screen, "nextUnlock")).activeSelf);
				Assert.Empty(EngineHost.Errors);
			} finally {
				Console.SetOut(console);
			}
		}

		[Fact]
		public void DialogWithItsNegativeButtonHiddenLabelsAndAnswersThePositiveOne() {
			var s = MakeScene();
			var prefab = ScreenPrefab<DialogScreen>("Dialog");
			Set(prefab, "text", Label(prefab.gameObject, "Text"));
			foreach (var button in new[] { "positiveBtn", "negativeBtn" }) {
				Set(prefab, button, Child(prefab.gameObject, button).AddComponent<Button>());
				Label(((Button)Get(prefab, button)).gameObject, "Label");
			}
			Set(s.widgets, "dialogScreenPrefab", prefab);
			var answers = new List<DialogScreen.ExitState>();
			// Here the booleans show the positive button and hide the negative one; the label keys
			// are localized, so OK_BTN becomes OK.
			s.widgets.MakeDialog("Sure?", answers.Add, "OK_BTN", "CANCEL_BTN", true, false);
			var dialog = UnityEngine.Object.FindObjectOfType<DialogScreen>();
			var positive = (Button)Get(dialog, "positiveBtn");
			Assert.Equal(("OK", false), (positive.GetComponentInChildren<Text>().text, ((Button)Get(dialog, "negativeBtn")).gameObject.activeSelf));
			// Clicking the positive button reports Positive and removes the dialog.
			positive.onClick.Invoke();
			Assert.Equal(new[] { DialogScreen.ExitState.Positive }, answers);
			Assert.Null(ScreenCanvas.GetCurrentScreenCanvasPrefab());
			Assert.Empty(EngineHost.Errors);
		}
	}
}
