/*
 * Checks the game's own components on the engine host: tower growth and section recycling, game
 * states, tutorial hands, pause and store screens, pooling, transitions, UI following, tweens, the
 * camera and unscaled waits. Each test starts with World.Fresh, builds its objects by hand, fills
 * their private serialized fields through World's Get and Set, and advances time with
 * EngineHost.Frame or World's Frames, brought in by the static import. Objects are often made
 * inactive while their fields are set and then activated, so their startup code finds the fields
 * filled. Handlers added to static GameEventDispatcher events are removed in finally blocks, since
 * those events outlive the test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests {
	public class CoreTests {
		/// <summary>
		/// Compares each axis rounded to three decimals, so float error in computed positions does
		/// not fail the test.
		/// </summary>
		static void Near(Vector3 expected, Vector3 actual) {
			Assert.Equal(expected.x, actual.x, 3);
			Assert.Equal(expected.y, actual.y, 3);
			Assert.Equal(expected.z, actual.z, 3);
		}

		/// <summary>
		/// Builds a Tower with an inactive section prefab, two section sprites, no build particles,
		/// one rock and a ground; the tower object stays inactive until every private field is set,
		/// then turns on.
		/// </summary>
		static Tower MakeTower(out Transform built, out GameObject ground, out GameObject rock) {
			var section = new GameObject("Section");
			section.AddComponent<SpriteRenderer>();
			section.SetActive(false);
			built = new GameObject("Built").transform;
			ground = new GameObject("Ground");
			rock = new GameObject("Rock");
			var go = new GameObject("Tower");
			go.SetActive(false);
			var tower = go.AddComponent<Tower>();
			Set(tower, "sectionPrefab", section);
			Set(tower, "sectionMaterial", new Material(null));
			Set(tower, "builtSectionsParent", built);
			Set(tower, "sections", new[] { new Tower.Section { sprite = new Sprite() }, new Tower.Section { sprite = new Sprite() } });
			Set(tower, "buildParticles", new ParticleSystem[0]);
			Set(tower, "ground", ground);
			Set(tower, "rocks", new[] { rock });
			tower.towerTop = new GameObject("Top").transform;
			tower.avatarSlots = new GameObject("Slots").transform;
			go.SetActive(true);
			return tower;
		}

		// The SDK first, then the game manager and the tutorial hands, each hand with its root.
		static TutorialHandManager MakeHands(out GameManager gm, params string[] hands) {
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			gm = new GameObject("GameManager").AddComponent<GameManager>();
			var manager = new GameObject("TutorialHands").AddComponent<TutorialHandManager>();
			foreach (string hand in hands) {
				var root = new GameObject(hand);
				root.SetActive(false);
				// Each hand is a field of the manager named by the string, reached by reflection.
				object moment = Get(manager, hand);
				Set(moment, "root", root);
				// Every hand but THTapToBuild gets a 2 s waitTime.
				if (!(moment is THTapToBuild)) Set(moment, "waitTime", 2f);
			}
			// One frame lets the new objects run their startup before the test uses them.
			EngineHost.Frame(0.1f);
			return manager;
		}

		static GameObject Root(TutorialHandManager manager, string hand) {
			return (GameObject)Get(Get(manager, hand), "root");
		}

		static float Alpha(TutorialHandManager manager) {
			return manager.GetComponent<CanvasGroup>().alpha;
		}

		static ScreenCanvas MakeScreenPrefab() {
			return new GameObject("PauseScreen").AddComponent<ScreenCanvas>();
		}

		[Fact]
		public void TowerKeepsTheTopSectionsAndRecyclesTheOldest() {
			World.Fresh();
			EngineHost.SetSystemMemorySize(2048);
			var gm = new GameObject("GameManager").AddComponent<GameManager>();
			var tower = MakeTower(out Transform built, out GameObject ground, out GameObject rock);
			int raised = 0;
			Action<Tower> onHeight = t => raised++;
			GameEventDispatcher.OnTowerHeightChanged += onHeight;
			try {
				// With 2048 MB the tower keeps at most 100 built sections: a start height of 150
				// builds only the top 100, places the top at y 150 (one unit per section) and does
				// not raise OnTowerHeightChanged; the frame lets the destroyed ground compare
				// equal to null.
				tower.SetInitialHeight(150);
				EngineHost.Frame(0.1f);

				Assert.Equal((150, 0, 100), (tower.Height, tower.PartialHeight, built.childCount));
				Assert.True(ground == null);
				Near(new Vector3(0, 150, 0), tower.towerTop.position);
				Assert.Equal(0, raised);

				var oldest = built.GetChild(0).gameObject;
				tower.AddSection();
				tower.AddSection();
				tower.AddSection();

				// Each AddSection raises the height and the event once, while the sprite count
				// stays 100 because the oldest section is recycled; PartialHeight counts the 3
				// added since the start height.
				Assert.Equal((153, 3, 100), (tower.Height, tower.PartialHeight, built.GetComponentsInChildren<SpriteRenderer>().Length));
				Assert.Equal(3, raised);
				// The oldest went back to the pool and came out again as the newest, at the top.
				Assert.Same(oldest, built.GetChild(97).gameObject);
				// It sits at local y 150, the slot just above the 150 sections that were already
				// there.
				Near(new Vector3(0, 150, 0), oldest.transform.localPosition);
				// The newest section, at child index 99, has sorting order 102, beyond the child
				// count.
				Assert.Equal(102, built.GetChild(99).GetComponent<SpriteRenderer>().sortingOrder);

				gm.ChangeState<BuildState>();
				gm.ChangeState<DefendState>();
				// Going from BuildState to DefendState renumbers every section's sorting order to
				// its child index.
				for (int i = 0; i < 100; i++) Assert.Equal(i, built.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder);
				Assert.True(rock.activeSelf);

				gm.ChangeState<TutorialGenieState>();
				gm.ChangeState<BuildState>();
				// The rock stays active through Build and Defend, and going from
				// TutorialGenieState to BuildState hides it.
				Assert.False(rock.activeSelf);
				Assert.Empty(EngineHost.Errors);
			} finally {
				GameEventDispatcher.OnTowerHeightChanged -= onHeight;
			}
		}

		[Fact]
		public void LowMemoryTowerKeepsTwentySectionsAndDropsTheGroundAtTheCap() {
			World.Fresh();
			EngineHost.SetSystemMemorySize(1024);
			new GameObject("GameManager").AddComponent<GameManager>();
			var tower = MakeTower(out Transform built, out GameObject ground, out GameObject rock);

			tower.SetInitialHeight(10);
			for (int i = 0; i < 10; i++) tower.AddSection();
			EngineHost.Frame(0.1f);
			// With 1024 MB the cap is 20 sections: 10 plus 10 reach it exactly, and the ground is
			// kept.
			Assert.Equal((20, 20), (tower.Height, built.childCount));
			Assert.False(ground == null);

			tower.AddSection();
			EngineHost.Frame(0.1f);
			Assert.Equal((21, 20), (tower.Height, built.GetComponentsInChildren<SpriteRenderer>().Length));
			// The 21st section recycles the oldest, and only now is the ground destroyed.
			Assert.True(ground == null);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void StateChangesReachEveryListenerAndMoveTheTapToBuildHand() {
			World.Fresh();
			var hands = MakeHands(out GameManager gm, "tapToBuild");
			var changes = new List<(GameState, GameState)>();
			Action<GameState, GameState> onChange = (previous, current) => changes.Add((previous, current));
			GameEventDispatcher.OnStateChanged += onChange;
			try {
				// A fresh game manager starts in ContinueState, which does not count as playing.
				Assert.IsType<ContinueState>(gm.gameState);
				Assert.False(gm.gameState.IsPlaying());
				GameState menu = gm.gameState;

				gm.ChangeState<BuildState>();
				// The tap-to-build hand shows in BuildState and hides once the game leaves it for
				// DefendState.
				Assert.True(Root(hands, "tapToBuild").activeSelf);
				Assert.True(gm.gameState.IsPlaying());
				GameState build = gm.gameState;

				gm.ChangeState<DefendState>();
				Assert.False(Root(hands, "tapToBuild").activeSelf);
				Assert.True(gm.gameState.IsPlaying());

				gm.ChangeState<GameOverState>();
				Assert.False(gm.gameState.IsPlaying());

				// Three changes, each passing the state it left and the one it entered, so each
				// change's previous state is the one the change before it entered.
				Assert.Equal(3, changes.Count);
				Assert.Equal((menu, build), changes[0]);
				Assert.Same(build, changes[1].Item1);
				Assert.IsType<DefendState>(changes[1].Item2);
				Assert.Same(changes[1].Item2, changes[2].Item1);
				Assert.Empty(EngineHost.Errors);
			} finally {
				GameEventDispatcher.OnStateChanged -= onChange;
			}
		}

		[Fact]
		public void PauseStopsTimeUntilItsScreenIsRemoved() {
			World.Fresh();
			var hands = MakeHands(out GameManager gm);
			var prefab = MakeScreenPrefab();
			ScreenCanvas shown = null;
			Action<ScreenCanvas> onEnter = screen => shown = screen;
			GameEventDispatcher.OnEndEnterScreenCanvas += onEnter;
			try {
				gm.Pause(prefab);

				Assert.Equal(0f, Time.timeScale);
				// Pause shows a new instance made from the prefab, not the prefab itself, and that
				// instance records its prefab.
				Assert.NotSame(prefab, shown);
				Assert.Same(prefab, shown.prefab);
				// The hands fade out under the pause screen.
				Assert.Equal(0f, Alpha(hands));

				// The store opened over the pause screen is a second hide.
				GameEventDispatcher.OpenStoreScreen(true);
				ScreenCanvas.RemoveScreen();
				Frames(2, 0.1f);

				// Removing the screen destroys it over the following frames and restores time
				// scale 1, but the hands stay hidden while the store is still open.
				Assert.True(shown == null);
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(0f, Alpha(hands));

				GameEventDispatcher.CloseStoreScreen();
				Assert.Equal(1f, Alpha(hands));
				Assert.Empty(EngineHost.Errors);
			} finally {
				GameEventDispatcher.OnEndEnterScreenCanvas -= onEnter;
			}
		}

		[Fact]
		public void TutorialHandsShowAfterTheirWaitAndKeepWhatWasShown() {
			string prefs = World.Fresh();
			var hands = MakeHands(out GameManager gm, "shootToVase", "dragToFuse", "tapAvatarStats");
			var shoot = Root(hands, "shootToVase");

			gm.Pause(MakeScreenPrefab());
			hands.EnableShootToVase();
			// Paused at time scale 0, four 0.25 s frames (1 s) stay under the 2 s waitTime and
			// four more reach it, so the wait still runs out while the game is paused.
			Frames(4, 0.25f);
			Assert.False(shoot.activeSelf);
			Frames(4, 0.25f);
			Assert.True(shoot.activeSelf);
			hands.DisableShootToVase();
			Assert.False(shoot.activeSelf);

			hands.EnableDragToFuse();
			Frames(8, 0.25f);
			Assert.True(Root(hands, "dragToFuse").activeSelf);
			// An avatar swap hides the drag-to-fuse hand.
			GameEventDispatcher.AvatarSwapped(null, null);
			Assert.False(Root(hands, "dragToFuse").activeSelf);

			GameEventDispatcher.OpenStoreScreen(false);
			// Opening the store fades every hand out; they come back only after the store closes
			// and the pause screen is gone.
			Assert.Equal(0f, Alpha(hands));
			GameEventDispatcher.CloseStoreScreen();
			ScreenCanvas.RemoveScreen();
			Frames(2, 0.1f);
			Assert.Equal(1f, Alpha(hands));

			hands.EnterAvatarStatsScreen();
			hands.EnableTapAvatarStats();
			Frames(30, 0.1f);
			// Entering the avatar stats screen before the hand is enabled keeps it hidden well
			// past its 2 s wait.
			Assert.False(Root(hands, "tapAvatarStats").activeSelf);

			// The pause comes before the reset; after restarting on the same prefs file the hand
			// still stays hidden, so what was recorded carried over.
			EngineHost.SendApplicationPause(true);
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			hands = MakeHands(out gm, "tapAvatarStats");
			hands.EnableTapAvatarStats();
			Frames(30, 0.1f);
			Assert.False(Root(hands, "tapAvatarStats").activeSelf);
			Assert.Empty(EngineHost.Errors);
		}

		// An observer beside the pooled UiCurrencyItem that writes down what the pool tells it.
		class PoolCalls : MonoBehaviour, IPoolable {
			public List<string> calls = new List<string>();

			/// <summary>
			/// Records each pool callback with its firstTime flag, so the test can see first use
			/// and reuse apart.
			/// </summary>
			public void PoolAwake(bool firstTime) { calls.Add("awake " + firstTime); }
			public void PoolStart(bool firstTime) { calls.Add("start " + firstTime); }
			public void PoolOnDestroy() { calls.Add("destroy"); }
		}

		[Fact]
		public void PooledCurrencyItemIsReusedAfterItLands() {
			World.Fresh();
			new GameObject("GeneralUI").AddComponent<GeneralUI>();
			var prefab = new GameObject("CoinItem");
			prefab.AddComponent<TweenWorldPosition>();
			prefab.AddComponent<UiCurrencyItem>();
			prefab.AddComponent<PoolCalls>();
			prefab.SetActive(false);

			var item = Pool.Instantiate(prefab);
			var ui = item.GetComponent<UiCurrencyItem>();
			var calls = item.GetComponent<PoolCalls>().calls;
			Assert.True(item.activeSelf);
			// Instantiate returns an active object though the prefab is inactive, and
			// PoolAwake(true) runs at once; PoolStart waits for the first frame.
			Assert.Equal(new[] { "awake True" }, calls);

			// The spawner places the item before its first frame; the flight starts from there.
			item.transform.position = new Vector3(0, 0, 0);
			ui.SetEndPosition(new Vector3(4, 0, 0));
			ui.SetController(new GameObject("Controller").AddComponent<UiCurrencyItemsController>());
			EngineHost.Frame(0.1f);
			Assert.Equal(new[] { "awake True", "start True" }, calls);
			EngineHost.Frame(0.5f);
			// Half a second after the first frame the item is halfway from x 0 to x 4.
			Near(new Vector3(2, 0, 0), item.transform.position);
			EngineHost.Frame(0.5f);

			// Landing gives it back to the pool.
			Assert.False(item.activeSelf);
			// The third call is PoolOnDestroy, made when the item went back to the pool.
			Assert.Equal("destroy", calls[2]);

			var again = Pool.Instantiate(prefab);
			EngineHost.Frame(0.1f);
			Assert.Same(item, again);
			Assert.True(again.activeSelf);
			// The pool hands out the same object again, and both repeated callbacks carry false.
			Assert.Equal(new[] { "awake False", "start False" }, calls.GetRange(3, 2));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PoolDestroyDestroysWhatDidNotComeFromIt() {
			World.Fresh();
			var go = new GameObject("Plain");

			Pool.Destroy(go);
			EngineHost.Frame(0.1f);

			// An object the pool never handed out is destroyed outright; after the frame it
			// compares equal to null.
			Assert.True(go == null);
		}

		[Fact]
		public void TransitionHandlerEndsAfterTheNextSceneAndItsExitState() {
			World.Fresh();
			var go = new GameObject("Transition");
			go.SetActive(false);
			var animator = go.AddComponent<Animator>();
			var sound = go.AddComponent<SoundEvent>();
			Set(sound, "soundEvents", new[] { "transition" });
			var handler = go.AddComponent<TransitionHandler>();
			Set(handler, "transitionAnimator", animator);
			Set(handler, "soundEvent", sound);
			go.SetActive(true);

			handler.Register();
			// Register marks a transition at once.
			Assert.True(TransitionHandler.inTransition);
			SceneManager.LoadScene("Main");
			Frames(2, 0.1f);
			Assert.True(TransitionHandler.inTransition);
			// After the scene load the handler is still in transition and has set the animator's
			// exit flag.
			Assert.True(animator.GetBool("exit"));

			animator.Play("ExitTransition");
			Frames(2, 0.1f);
			// Entering ExitTransition ends the transition, but the object stays.
			Assert.False(TransitionHandler.inTransition);
			Assert.False(go == null);

			// Playing at normalized time 1 jumps to the end of ExitTransition, after which the
			// handler's object is destroyed.
			animator.Play("ExitTransition", 0, 1f);
			Frames(2, 0.1f);
			Assert.True(go == null);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FollowIngameObjectKeepsTheWidgetOverItsTarget() {
			World.Fresh();
			new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			var canvas = new GameObject("Canvas").AddComponent<Canvas>();
			var widget = new GameObject("Widget").AddComponent<FollowIngameObject>();
			widget.transform.SetParent(canvas.transform);
			var target = new GameObject("Target");
			target.transform.position = new Vector3(2, 1, 0);

			widget.Setup(target.transform, null, new Vector2(10, -20));
			// Viewport (0.7, 0.6) of the 1080 x 1920 canvas, plus the offset.
			Near(new Vector3(766, 1132, 0), widget.transform.position);

			target.transform.position = new Vector3(-1, 0, 0);
			EngineHost.Frame(0.1f);
			// The target at (-1, 0) maps to viewport (0.4, 0.5): 0.4 × 1080 + 10 = 442 and 0.5 ×
			// 1920 − 20 = 940.
			Near(new Vector3(442, 940, 0), widget.transform.position);

			UnityEngine.Object.Destroy(target);
			Frames(2, 0.1f);
			// Once its target is destroyed, the follower turns itself off.
			Assert.False(widget.enabled);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PriceOriginEndsAtItsTargetAfterDelayAndMove() {
			World.Fresh();
			var price = new GameObject("Price").AddComponent<PriceOrigin>();
			Set(price, "moveDelay", 0.5f);
			Set(price, "moveFrom", new Vector3(0, 1, 0));
			Set(price, "moveTo", new Vector3(0, 3, 0));

			// Four 0.1 s frames stay inside the 0.5 s moveDelay, so the price is still at its
			// local origin rather than at moveFrom.
			Frames(4, 0.1f);
			Near(Vector3.zero, price.transform.localPosition);
			// Six more frames put it 1.0 s in, partway through the move.
			Frames(6, 0.1f);
			Assert.InRange(price.transform.localPosition.y, 0.1f, 2.9f);
			Frames(6, 0.1f);
			// After six more frames (1.6 s in all) it sits exactly at moveTo.
			Assert.Equal(new Vector3(0, 3, 0), price.transform.localPosition);
			Assert.Empty(EngineHost.Errors);
		}

		[Theory]
		[InlineData(RuntimePlatform.Android, true)]
		[InlineData(RuntimePlatform.LinuxPlayer, false)]
		public void DisableHoverInMobileClearsHighlightsOnlyOnMobile(RuntimePlatform platform, bool cleared) {
			World.Fresh(platform);
			var panel = new GameObject("Panel");
			panel.SetActive(false);
			var button = new GameObject("Button").AddComponent<Button>();
			button.transform.SetParent(panel.transform);
			button.gameObject.SetActive(false);
			button.spriteState = new SpriteState { highlightedSprite = new Sprite() };
			// Added while the panel is inactive, so the component starts with the activation
			// below.
			panel.AddComponent<DisableHoverInMobile>();
			panel.SetActive(true);

			EngineHost.Frame(0.1f);

			// Only on Android is the highlighted sprite cleared, and it reaches the button even
			// though the button is still inactive.
			Assert.Equal(cleared, button.spriteState.highlightedSprite == null);
		}

		[Fact]
		public void ColorInterpolationReachesItsColorAfterDelayAndDuration() {
			World.Fresh();
			var sprite = new GameObject("Overlay").AddComponent<SpriteRenderer>();

			// Linear from white to black, taking 1 s after a 0.5 s delay: at 0.5 s nothing has
			// changed, at 1.0 s the change is half done so red is 0.5, and by 1.5 s it is black.
			InterpolationController.CreateInterpolation<ColorInterpolation>().Init(sprite, Color.black, InterpolationFunctions.Linear, 1f, 0.5f);
			Frames(2, 0.25f);
			Assert.Equal(Color.white, sprite.color);
			Frames(2, 0.25f);
			Assert.Equal(0.5f, sprite.color.r);
			Frames(2, 0.25f);
			Assert.Equal(Color.black, sprite.color);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void CameraReachesACurvedPositionAfterItsDurationAndAnInstantOneAtOnce() {
			World.Fresh();
			var go = new GameObject("MainCamera");
			var cam = go.AddComponent<Camera>();
			var camera = go.AddComponent<CameraController>();
			var overlay = new GameObject("Overlay").AddComponent<SpriteRenderer>();
			Set(camera, "overlay", overlay);
			var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

			camera.SetPosition(new Vector3(4, 2, 0), new CameraCurvePositioning(2f, curve));
			camera.SetZoom(2, new CameraCurveZoom(2f, curve));
			Frames(4, 0.25f);
			// Both moves follow a linear 0 to 1 curve over 2 s: after 1 s the camera is halfway to
			// (4, 2, 0) and the size halfway between 5 and 3; after 2 s both have arrived.
			Near(new Vector3(2, 1, 0), go.transform.position);
			Assert.Equal(4f, cam.orthographicSize, 3);
			Frames(4, 0.25f);
			Assert.Equal(new Vector3(4, 2, 0), go.transform.position);
			Assert.Equal(3f, cam.orthographicSize);

			camera.SetPosition(new Vector3(-1, 0, 0), new CameraInstantPositioning());
			camera.SetZoom(0, new CameraInstantZoom());
			// Instant variants apply in the call itself, with no frame; zoom level 0 gives size 5,
			// as level 2 gave 3.
			Assert.Equal(new Vector3(-1, 0, 0), go.transform.position);
			Assert.Equal(5f, cam.orthographicSize);

			camera.SetOverlayColor(Color.black);
			Assert.Equal(Color.black, overlay.color);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void UnscaledWaitEndsWhileTheGameIsPaused() {
			World.Fresh();
			var gm = new GameObject("GameManager").AddComponent<GameManager>();
			bool done = false;
			// With time scale 0 only unscaled time moves; three 0.25 s frames leave the 1 s wait
			// short at 0.75 s, and a fourth ends it.
			Time.timeScale = 0;
			gm.StartCoroutine(Wait());

			Frames(3, 0.25f);
			Assert.False(done);
			EngineHost.Frame(0.25f);
			Assert.True(done);

			IEnumerator Wait() {
				yield return Utils.WaitUnscaledTime(1f);
				done = true;
			}
		}
	}
}
