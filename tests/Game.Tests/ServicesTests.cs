/*
 * Exercises the platform services end to end: each test resets the world, adds PlatformServices as
 * the main scene does, and checks one service, such as init waiting, the back key, localization,
 * timers, logging, remote design values, Facebook activation, store metadata or the host program.
 * The engine prints to the console, so the class swaps Console.Out for a StringWriter around every
 * test, and Output reads and empties it. Design values arrive through ApplyRemoteParams, and tests
 * that change one put the default back in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Facebook.Unity;
using Fabric.Crashlytics;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
	public class ServicesTests : IDisposable {
		/// <summary>
		/// xUnit builds a new instance for each test, so every test captures its own output, and
		/// Dispose restores the console.
		/// </summary>
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();

		public ServicesTests() {
			Console.SetOut(output);
		}

		public void Dispose() {
			Console.SetOut(console);
		}

		// What the engine printed since the last call.
		string Output() {
			string s = output.ToString();
			// Clearing makes each call see only what was printed since the previous one.
			output.GetStringBuilder().Clear();
			return s;
		}

		// The scene's PlatformServices: its Awake starts the services, as the game starts.
		static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
			World.Fresh(platform);
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
		}

		[Fact]
		public void WaitForInitResumesOnceTheServicesAreReady() {
			World.Fresh();
			bool resumed = false;
			// Any MonoBehaviour can run the coroutine; two frames with no services must not resume
			// it.
			new GameObject("GameColor").AddComponent<GameColor>().StartCoroutine(Wait(() => resumed = true));
			EngineHost.Frame(0.1f);
			EngineHost.Frame(0.1f);
			Assert.False(resumed);

			// Once PlatformServices exists, one frame is enough for WaitForInit to let the
			// coroutine go on.
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			EngineHost.Frame(0.1f);

			Assert.True(resumed);
			Assert.True(Services.GetInstance().InitReady());
			Assert.Empty(EngineHost.Errors);
		}

		static IEnumerator Wait(Action then) {
			yield return Services.WaitForInit();
			then();
		}

		[Fact]
		public void BackKeyRunsTheActionSetLastUntilReset() {
			Start();
			int first = 0, last = 0;
			Services.GetInstance().SetBackKeyAction(() => first++);
			// The second action replaces the first instead of being added to it.
			Services.GetInstance().SetBackKeyAction(() => last++);

			EngineHost.Frame(0.1f);
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Frame(0.1f);
			Assert.Equal((0, 1), (first, last));

			// After the reset, Escape runs neither action.
			Services.GetInstance().ResetBackKeyAction();
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Frame(0.1f);
			Assert.Equal((0, 1), (first, last));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void UpdateSceneLocalizesItsCanvasAndOpensTheStorePage() {
			Start();
			var canvas = new GameObject("Canvas");
			var open = Text(canvas, "OPEN_NOW");
			var update = new GameObject("UpdateScene").AddComponent<UpdateScene>();
			update.canvas = canvas;
			// One frame lets UpdateScene localize its canvas, so OPEN_NOW becomes OPEN NOW.
			EngineHost.Frame(0.1f);
			Assert.Equal("OPEN NOW", open.text);

			update.OnUpdateNow();

			// On the Linux player the update button asks the store for a review, which the crash
			// log records.
			Assert.Contains("TaldeDex.StoreDummy::RequestReview()", Crashlytics.Lines);
			Assert.Empty(EngineHost.Errors);
		}

		static Text Text(GameObject parent, string text) {
			var go = new GameObject(text);
			go.transform.SetParent(parent.transform, false);
			var t = go.AddComponent<Text>();
			t.text = text;
			return t;
		}

		[Fact]
		public void TimerNotificationGivesTheLatestTimerLessTheEarlySecondsOrItsFixedDelay() {
			Start();
			var store = Services.GetInstance().GetStore();
			// Half a second over, so the whole seconds left still read 300 and 120 a moment later.
			foreach (var (id, left) in new[] { ("reward0", 300.5), ("reward1", 120.5) }) {
				var timer = (GameTimer)store.GetTimer(id);
				timer.startTime = TimeKeeper.Now().AddSeconds(left - timer.cooldown);
			}

			// The latest timer's 300 s less 60 early seconds gives 240; the second notification
			// has no timers and gives its fixed 3600.
			Assert.Equal(240, new TimerNotification("Jars", "A jar is ready", new[] { "reward0", "reward1" }, 60).SecondsTillNotification());
			Assert.Equal(3600, new TimerNotification("Come back", "The tower waits", 3600).SecondsTillNotification());
		}

		[Fact]
		public void LogPrintsUpToItsLevelAndFeedsTheCrashLogAndTheDesignParamTurnsTraceOn() {
			Start();
			// INFO is set first and the output cleared, so only the lines below are compared.
			SetLogLevel("INFO");
			Output();

			Log.e("e {0}", 1);
			Log.w("w {0}", 2);
			Log.i("i {0}", 3);
			Log.d("d {0}", 4);
			Log.t("t {0}", 5);

			// At INFO, errors, warnings and info print; debug and trace do not.
			Assert.Equal("[Error] e 1\n[Warning] w 2\n[Log] i 3\n", Output().Replace("\r", ""));
			var crash = Crashlytics.Lines;
			// The crash log also keeps debug lines: its last four are e, w, i and d, with no
			// trace.
			Assert.Equal(new[] { "e 1", "w 2", "i 3", "d 4" }, new[] { crash[crash.Count - 4], crash[crash.Count - 3], crash[crash.Count - 2], crash[crash.Count - 1] });

			try {
				SetLogLevel("TRACE");
				Log.t("t {0}", 6);
				// Raised to TRACE, a trace line prints, tagged as a warning.
				Assert.Equal("[Warning] t 6\n", Output().Replace("\r", ""));
			} finally {
				SetLogLevel("INFO");
			}
		}

		// A design value that its field refuses is skipped: a later value applies, the type keeps its own.
		[Fact]
		public void ARefusedDesignValueBlocksNoLaterOne() {
			Start();
			var autoSuccessFuses = typeof(FusionPlatform).GetField("autoSuccessFuses", BindingFlags.Static | BindingFlags.NonPublic);
			Assert.Equal(10, autoSuccessFuses.GetValue(null));
			try {
				// LOUD is not a log level, so it is refused; the FUSION value in the next document
				// still applies, and the level stays INFO.
				SetLogLevel("LOUD");
				Services.GetInstance().ApplyRemoteParams("{\"design\":{\"FUSION\":{\"autoSuccessFuses\":3}}}");
				Assert.Equal(3, autoSuccessFuses.GetValue(null));
				Assert.Equal(Log.LogLevel.INFO, Log.Level);
			} finally {
				SetLogLevel("INFO");
				// The static field is put back to 10 so that other tests see the default.
				Services.GetInstance().ApplyRemoteParams("{\"design\":{\"FUSION\":{\"autoSuccessFuses\":10}}}");
			}
		}

		[Fact]
		public void FacebookAppIsActivatedAtStartAndOnEachResume() {
			Start(RuntimePlatform.Android);
			// On Android, starting the services initializes Facebook.
			Assert.True(FB.IsInitialized);
			EngineHost.SendApplicationPause(true);
			EngineHost.SendApplicationPause(false);
			// One activation comes at start and one on resume; the pause adds none.
			Assert.Equal(2, Output().Split("FB activate app").Length - 1);
		}

		// A remote design document, as the tag manager delivers it.
		static void SetLogLevel(string level) {
			Services.GetInstance().ApplyRemoteParams("{\"design\":{\"DEBUG\":{\"currentLevel\":\"" + level + "\"}}}");
		}

		[Fact]
		public void LocalizationKeepsAKeyTheTableLacksAndLeavesOtherTexts() {
			Start();
			var i18n = Services.GetInstance().GetI18NSupport();
			var canvas = new GameObject("Canvas");
			var hidden = Text(canvas, "CANCEL_BTN");
			// This Text is inactive and is still localized.
			hidden.gameObject.SetActive(false);
			var plain = Text(canvas, "Tower");

			i18n.LocalizeGameObject(canvas);

			Assert.Equal(("Cancel", "Tower"), (hidden.text, plain.text));
			// A key that the table lacks comes back as it is.
			Assert.Equal("NO_SUCH_KEY", i18n.LocalizeString("NO_SUCH_KEY"));
			Assert.Equal("You won a Golden Jar!", string.Format(i18n.LocalizeString("JAR_NAME_FORMAT"), i18n.LocalizeString("reward.jar3")));
		}

		[Fact]
		public void OnAndroidTheStoreInitGetsTheMetadataAndTheUpdateOpensThePlayStorePage() {
			Start(RuntimePlatform.Android);
			// On Android the store starts with the app's identifier and version as JSON.
			Assert.Contains("FentaRaStore.Init({\"identifier\":\"com.studio.game\",\"version\":\"1.0.0.0\"})", Output());

			Services.GetInstance().OpenStoreForUpdate();

			Assert.Contains("Application.OpenURL http://play.google.com/store/apps/details?id=com.studio.game", Output());
		}

		// The start twice over one PlayerPrefs file: the second run's play time goes on from the first's.
		[Fact]
		public void HostRunsTheSceneAndASecondRunGoesOnFromTheFirst() {
			string prefs = World.Fresh();
			Assert.Equal(0, Host.Program.Run(new[] { "1" }));
			string log = Output();
			Assert.Contains("[Log] Services ready", log);
			Assert.Contains("host: scene Main started on MainScreen: PlatformServices,", log);
			Assert.Contains("host: 30 frames, 1.0 s; play time 1.0 s;", log);
			Assert.InRange(Services.GetInstance().GetGameMetrics().GetPlayTime().TotalSeconds, 0.9, 1.1);

			// Reset clears the engine, and pointing it back at the same prefs file keeps the saved
			// play time for the second run.
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			Assert.Equal(0, Host.Program.Run(new[] { "1" }));
			Assert.InRange(Services.GetInstance().GetGameMetrics().GetPlayTime().TotalSeconds, 1.9, 2.1);
		}
	}
}
