/*
 * Drives the game's analytics, remote-parameter and Facebook services end to end on the engine
 * host and checks what reaches each outside service. Each test builds a fresh world, adds
 * PlatformServices (whose Awake starts the services) and calls IAnalytics or other service
 * methods. Bridge calls are checked in console text, which the constructor redirects into a buffer
 * that Output reads and clears. Uploads go as real HTTP to an Endpoint on loopback, which records
 * each post and answers with queued statuses, while FramesUntil keeps advancing game frames until
 * the wanted posts have arrived. Every test ends by asserting that EngineHost collected no errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using Fabric.Crashlytics;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
	public class AnalyticsTests : IDisposable {
		/// <summary>
		/// Fentara's server on 127.0.0.1: answers each POST with the next given status (200 once they
		/// run out) and keeps path and body; it stops after 30 s whatever happens.
		/// </summary>
		sealed class Endpoint : IDisposable {
			readonly HttpListener listener = new HttpListener();
			/// <summary>
			/// Taken one per request in arrival order, under the posts lock, so the n-th recorded
			/// post is the one answered with the n-th status.
			/// </summary>
			readonly Queue<int> statuses;
			readonly Timer stop;
			/// <summary>
			/// Filled by the serving thread and read by the test thread; every access locks this
			/// list.
			/// </summary>
			readonly List<(string path, string body)> posts = new List<(string path, string body)>();
			public readonly string Url;

			public Endpoint(params int[] statuses) {
				this.statuses = new Queue<int>(statuses);
				// Binding port 0 lets the system pick a free loopback port. The probe is stopped
				// so HttpListener can take the same number, and the prefix ends in a slash as
				// HttpListener prefixes must.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				listener.Prefixes.Add(Url);
				listener.Start();
				// Closing the listener makes the pending GetContextAsync throw, which ends Serve,
				// so an endpoint that is never disposed is still freed after 30 s.
				stop = new Timer(_ => listener.Close(), null, 30000, Timeout.Infinite);
				// Serving runs on a pool thread, so the constructor returns with the listener
				// already accepting.
				Task.Run(Serve);
			}

			public List<(string path, string body)> Posts {
				// A copy taken under the lock, so callers can index and enumerate it while new
				// posts arrive.
				get { lock (posts) return posts.ToList(); }
			}

			async Task Serve() {
				while (true) {
					HttpListenerContext ctx;
					try {
						// Throws once the listener is closed by Dispose or the timer; that is the
						// loop's only exit.
						ctx = await listener.GetContextAsync();
					} catch (Exception) {
						return;
					}
					// The whole body is read before anything is recorded, so a post appears in
					// Posts only when complete.
					string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
					lock (posts) {
						posts.Add((ctx.Request.Url.AbsolutePath, body));
						ctx.Response.StatusCode = statuses.Count > 0 ? statuses.Dequeue() : 200;
					}
					// Closing the response sends the chosen status with an empty body.
					ctx.Response.Close();
				}
			}

			public void Dispose() {
				// The timer is disposed so its callback no longer runs after the test.
				stop.Dispose();
				listener.Close();
			}
		}

		/// <summary>
		/// The writer in place before the test, put back by Dispose.
		/// </summary>
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();
		/// <summary>
		/// Console.Out is replaced by this wrapper around output, so writes from any thread go
		/// through one lock.
		/// </summary>
		readonly TextWriter synced;

		/// <summary>
		/// xUnit builds a new instance per test, so each test captures its own output from here
		/// until Dispose.
		/// </summary>
		public AnalyticsTests() {
			synced = TextWriter.Synchronized(output);
			Console.SetOut(synced);
		}

		public void Dispose() {
			Console.SetOut(console);
		}

		// What the engine printed since the last call.
		string Output() {
			var sb = output.GetStringBuilder();
			// Locking synced takes the lock its synchronized write methods hold, so no write can
			// land between reading and clearing the buffer and be lost.
			lock (synced) {
				string s = sb.ToString();
				sb.Clear();
				return s;
			}
		}

		// The lines of a log that hold what, each from there on.
		static string[] Lines(string log, string what) {
			// Lines without what are skipped and order is kept; text before what is cut, and
			// TrimEnd drops trailing whitespace such as a carriage return. For example, a line "x
			// AdNetwork:Failed:vungle, 0)" searched for "AdNetwork:" gives
			// "AdNetwork:Failed:vungle, 0)".
			return log.Split('\n').Where(l => l.Contains(what)).Select(l => l.Substring(l.IndexOf(what)).TrimEnd()).ToArray();
		}

		// The scene's PlatformServices (and DebugHUD when asked), then the services over them, as the game starts.
		static PlatformServices Start(RuntimePlatform platform, bool hud = false) {
			World.Fresh(platform);
			return Scene(hud);
		}

		static PlatformServices Scene(bool hud = false) {
			if (hud) {
				// The HUD and its text fields exist before PlatformServices is added, so they are
				// already in the scene when the services start.
				var h = new GameObject("DebugHUD").AddComponent<DebugHUD>();
				h.fpsField = new GameObject("fps").AddComponent<Text>();
				h.screenField = new GameObject("screen").AddComponent<Text>();
				h.memoryField = new GameObject("memory").AddComponent<Text>();
			}
			// Its Awake starts the services.
			var ps = new GameObject("PlatformServices").AddComponent<PlatformServices>();
			// Assigned after AddComponent, so only code that reads it after Awake sees this
			// texture.
			ps.facebookDefaultImage = new Texture2D(50, 50);
			return ps;
		}

		/// <summary>
		/// Looked up on each call, so it always goes through the instance Services.GetInstance
		/// returns at that moment.
		/// </summary>
		static IAnalytics Analytics() { return Services.GetInstance().GetAnalytics(); }

		static void Frames(float seconds, float step = 0.1f) {
			// Runs whole frames of step until about seconds of game time have passed. The 1e-4
			// margin keeps a float sum that rounds to just under seconds from adding one more
			// frame, so Frames(4.9f) runs 49 frames of 0.1 s.
			for (float t = 0; t < seconds - 1e-4f; t += step) EngineHost.Frame(step);
		}

		// Frames of 0.1 s while Fentara's HTTP requests are in flight, until done or 10 s of real time.
		static void FramesUntil(Func<bool> done) {
			var until = DateTime.UtcNow.AddSeconds(10);
			while (!done() && DateTime.UtcNow < until) {
				EngineHost.Frame(0.1f);
				// Each pass adds 0.1 s of game time whatever real time went by; the 5 ms sleep
				// gives the request threads time to progress.
				Thread.Sleep(5);
			}
			// If the 10 s run out, this fails with the condition still false.
			Assert.True(done());
		}

		/// <summary>
		/// Builds the remote params that point analytics uploads at url + "analytics" and purchases
		/// at url + "purchases"; with an Endpoint URL ending in a slash they arrive as /analytics
		/// and /purchases.
		/// </summary>
		static string FentaraUrls(string url) {
			return "{\"analytics\":{\"fentara\":{\"url_analytics\":\"" + url + "analytics\",\"url_purchase\":\"" + url + "purchases\"}}}";
		}

		/// <summary>
		/// Parses an upload body as a JSON object whose regs array holds one object per record; a
		/// body of any other shape makes the casts throw and fails the test.
		/// </summary>
		static List<Dictionary<string, object>> Regs(string body) {
			var root = (Dictionary<string, object>)MiniJSON.Json.Deserialize(body);
			return ((List<object>)root["regs"]).Cast<Dictionary<string, object>>().ToList();
		}

		static ProductListing Listing() {
			// A price of 19.99 EUR, which GameAnalytics receives as 1999 below.
			return new ProductListing { sku = "noads", price = 19.99, currency = "EUR", category = "features" };
		}

		/// <summary>
		/// Every call on one Java bridge object is logged with its prefix, so Lines(log, prefix)
		/// gives that driver's calls in order.
		/// </summary>
		const string FIREBASE = "AndroidJavaObject com.fentaragames.unity.FentaRaFirebase.";
		const string GAME_ANALYTICS = "AndroidJavaObject com.fentaragames.unity.FentaRaGameAnalytics.";
		const string GOOGLE_ANALYTICS = "AndroidJavaObject com.fentaragames.unity.FentaRaGoogleAnalytics.";
		const string APPSFLYER = "AndroidJavaObject com.fentaragames.unity.FentaRaAppsFlyer.";

		[Fact]
		public void EachCallReachesEveryDriverThroughItsBridge() {
			Start(RuntimePlatform.Android);
			var analytics = Analytics();
			// Clears what startup printed, so the log holds only the calls below.
			Output();

			analytics.EnterScreen("Store");
			analytics.SendEvent("Menu", "FuseOpen", "x", 2);
			analytics.RegisterPurchase(Listing(), "order-1", "google", "feature", "inapp", "receipt", "sig");
			analytics.SinkVirtualResource("gems", 30, "boost", "boost_1");
			analytics.LevelStarted(42);
			analytics.LevelAchieved(42, 900, false);
			analytics.SetUserEmail("me@example.com");
			string log = Output();

			Assert.Contains(FIREBASE + "SendEvent(EnterScreen, [name@Store])", log);
			Assert.Contains(FIREBASE + "SendEvent(Event, [category@Menu, action@FuseOpen, label@x, value@2])", log);
			// Firebase and Google Analytics get the level zero-padded to five digits (00042),
			// while GameAnalytics and AppsFlyer get the plain 42.
			Assert.Contains(FIREBASE + "SendEvent(Progress, [kind@LevelStarted, level@00042])", log);
			// Only the start of the purchase line is checked, leaving the spender profile value
			// open.
			Assert.Contains(FIREBASE + "SendEvent(Purchase, [sku@noads, price@19.99, currency@EUR, orderId@order-1, store@google, spenderProfile@", log);
			Assert.Contains(GAME_ANALYTICS + "SendDesignEvent(Menu:FuseOpen:x, 2)", log);
			// GameAnalytics takes the price in cents: 19.99 becomes 1999.
			Assert.Contains(GAME_ANALYTICS + "AddBusinessEventWithCurrency(EUR, 1999, feature, noads, inapp, receipt, google, sig)", log);
			Assert.Contains(GAME_ANALYTICS + "LevelAchieved(42, 900)", log);
			Assert.Contains(GOOGLE_ANALYTICS + "SendScreen(Store)", log);
			Assert.Contains(GOOGLE_ANALYTICS + "SendEvent(Menu, FuseOpen, x, 2)", log);
			Assert.Contains(GOOGLE_ANALYTICS + "SendEvent(Progress, LevelAchieved, 00042, 900)", log);
			Assert.Contains(APPSFLYER + "TrackPurchaseEvent(19.99, feature, noads, EUR)", log);
			Assert.Contains(APPSFLYER + "TrackLevelAchieved(42, 900)", log);
			Assert.Contains(APPSFLYER + "SetUserEmail(me@example.com)", log);
			Assert.Contains("FB purchase 19.99 EUR {\"fentara_sku\":\"noads\"}", log);
			Assert.Contains("FB app event fb_mobile_spent_credits 30 ", log);
			// LevelAchieved also feeds the game metrics, whose best score becomes 900.
			Assert.Equal(900, Services.GetInstance().GetGameMetrics().GetMaxScoreAchieved());
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void AnalyticsCountsAdAttemptsAndGemsForGameServices() {
			Start(RuntimePlatform.Android);
			var analytics = Analytics();
			Output();

			analytics.AdNetworkTryDisplay("vungle");
			analytics.AdNetworkFailed("vungle");
			analytics.AdNetworkFailed("vungle");
			analytics.AdNetworkTryDisplay("adcolony");
			analytics.AdNetworkDisplayedAd("adcolony");
			analytics.AdNetworkClickedAd("adcolony");
			analytics.SinkVirtualResource("gems", 2.9f, "boost", "boost_1");
			analytics.SourceVirtualResource("coins", 100, "reward", "jar1");
			analytics.SourceVirtualResource("gems", 5, "reward", "jar1");
			string log = Output();

			// The display attempt logs no AdNetwork: line, and vungle's two failures give only one
			// line; adcolony's display and click give one each.
			Assert.Equal(new[] { "AdNetwork:Failed:vungle, 0)", "AdNetwork:Shown:adcolony, 0)", "AdNetwork:Clicked:adcolony, 0)" }, Lines(log, "AdNetwork:"));
			// Sinking 2.9 gems counts 2, the fraction dropped; sourced coins give no increment,
			// and sourced gems count as earned.
			Assert.Equal(new[] { "EventIncrement(YOUR_GEMS_SPENT_EVENT_ID, 2)", "EventIncrement(YOUR_GEMS_EARNED_EVENT_ID, 5)" }, Lines(log, "EventIncrement"));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FentaraMessagesCarryTheMetricsAndThePauses() {
			Start(RuntimePlatform.LinuxPlayer);
			var analytics = Analytics();
			using (var endpoint = new Endpoint()) {
				// The URL is set after startup, yet the startup GameLaunch is in the same upload,
				// so records made before the URL was known wait in the queue.
				Services.GetInstance().ApplyRemoteParams(FentaraUrls(endpoint.Url));
				analytics.LevelAchieved(2, 300, false);
				analytics.SetLeftHanded(true);
				analytics.SetSampleRate(10);
				analytics.EnterScreen("Store");
				analytics.AppPause(true);
				analytics.AppPause(false);
				FramesUntil(() => endpoint.Posts.Count == 1);
				var regs = Regs(endpoint.Posts[0].body);

				// SetLeftHanded and SetSampleRate add no record; the pause and its end add Suspend
				// and Resume, and all of them go out as one upload.
				Assert.Equal(new[] { "GameLaunch", "LevelAchieved", "EnterScreen", "Suspend", "Resume" }, regs.Select(r => (string)r["type"]));
				var screen = regs[2];
				// The EnterScreen record carries the metrics of that moment: left-handed set just
				// before, best score 300 from LevelAchieved, the flags as strings and the score as
				// a long, which is how MiniJSON gives integers.
				Assert.Equal(("Store", "true", 300L, "false"), ((string)screen["screen"], (string)screen["leftHanded"], (long)screen["bestScore"], (string)screen["notifActive"]));
				// Every record, GameLaunch included, carries the same launchTime.
				Assert.Single(regs.Select(r => ((Dictionary<string, object>)r["identifier"])["launchTime"]).Distinct());
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FirebaseSendsKeyAtValueParameters() {
			Start(RuntimePlatform.Android);
			// The concrete type has the SendEvent overload that takes extra parameters.
			var analytics = (Analytics)Analytics();
			Output();

			analytics.SendEvent("Menu", "Open", "", 0, new Dictionary<string, string> { { "from", "main" }, { "label", "again" } });
			analytics.SourceVirtualResource("coins", 2.5f, "reward", "jar1");
			analytics.LevelFailed(7, 30);
			analytics.RegisterPurchase(Listing(), "order-1", "google", "feature", "inapp", "receipt", "sig");
			analytics.SendCustomDimension(2, "tier", "gold");
			analytics.AppPause(true);
			
			// Extra parameters follow the fixed ones even when a key such as label repeats. The
			// sourced 2.5 keeps its fraction, the level is zero-padded with the score after it,
			// the custom dimension loses its index, and the pause gives no Firebase line.
			Assert.Equal(new[] {
				FIREBASE + "SendEvent(Event, [category@Menu, action@Open, label@, value@0, from@main, label@again])",
				FIREBASE + "SendEvent(Source, [currency@coins, itemId@jar1, amount@2.5])",
				FIREBASE + "SendEvent(Progress, [kind@LevelFailed, level@00007, score@30])",
				FIREBASE + "SendEvent(Purchase, [sku@noads, price@19.99, currency@EUR, orderId@order-1, store@google, spenderProfile@spender])",
				FIREBASE + "SetCustomDimension(tier, gold)" }, Lines(Output(), FIREBASE));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void GameAnalyticsSendsDesignEventsLogsLevelsAndThreeDimensions() {
			Start(RuntimePlatform.Android);
			var analytics = Analytics();
			Output();

			analytics.SendEvent("Menu", "FuseOpen");
			analytics.EnterScreen("Store");
			analytics.LogError("careful", "at A", LogType.Warning);
			analytics.LogError("broken", "at B", LogType.Error);
			analytics.LogError("fine", "at C", LogType.Log);
			analytics.LevelStarted(3);
			analytics.LevelFailed(3, 12);
			analytics.SendCustomDimension(3, "tier", "gold");
			analytics.SendCustomDimension(4, "other", "x");
			
			// A missing label leaves category:action, and a screen becomes a Screen: design event.
			// Warnings and errors are logged as message, space, stack, while Log messages are
			// dropped. Dimension 3 becomes SetCustomDimension03, and dimension 4 sends nothing.
			Assert.Equal(new[] {
				GAME_ANALYTICS + "SendDesignEvent(Menu:FuseOpen, 0)",
				GAME_ANALYTICS + "SendDesignEvent(Screen:Store, 0)",
				GAME_ANALYTICS + "LogWarning(careful at A)",
				GAME_ANALYTICS + "LogError(broken at B)",
				GAME_ANALYTICS + "LevelStarted(3)",
				GAME_ANALYTICS + "LevelFailed(3, 12)",
				GAME_ANALYTICS + "SetCustomDimension03(gold)" }, Lines(Output(), GAME_ANALYTICS));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void GoogleAnalyticsSendsScreensEventsExceptionsAndPurchases() {
			Start(RuntimePlatform.Android);
			var analytics = Analytics();
			Output();

			analytics.LogError("fine", "at A", LogType.Log);
			analytics.LogError("broken", "at B", LogType.Warning);
			analytics.SinkVirtualResource("gems", 2.9f, "boost", "boost_1");
			analytics.LevelStarted(3);
			analytics.RegisterPurchase(new ProductListing { sku = "noads", price = 1.99, currency = "EUR" }, null, "google", "feature", "inapp", "r", "s");
			analytics.SetSampleRate(10);
			analytics.SendCustomDimension(5, "tier", "gold");
			
			// Here a warning is enough to send an exception, while a Log is not. The 2.9 gems are
			// sent as 2, the purchase with a null order id still goes out with empty fields, and
			// the sample rate and dimension 5 keep their numbers.
			Assert.Equal(new[] {
				GOOGLE_ANALYTICS + "SendException(broken at B, False)",
				GOOGLE_ANALYTICS + "SendEvent(Sink, gems, boost_1, 2)",
				GOOGLE_ANALYTICS + "SendEvent(Progress, LevelStarted, 00003, 0)",
				GOOGLE_ANALYTICS + "SendPurchase(noads, 1.99, EUR, , , google, spender)",
				GOOGLE_ANALYTICS + "SetSampleRate(10)",
				GOOGLE_ANALYTICS + "SetCustomDimension(5, gold)" }, Lines(Output(), GOOGLE_ANALYTICS));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void AppsFlyerAndFacebookTakeOnlyTheirCalls() {
			Start(RuntimePlatform.Android);
			var analytics = Analytics();
			Output();

			analytics.EnterScreen("Store");
			analytics.SendEvent("Menu", "FuseOpen");
			analytics.SourceVirtualResource("gems", 5, "reward", "jar1");
			analytics.SinkVirtualResource("gems", 30, "boost", "boost_1");
			analytics.LevelAchieved(4, 120, false);
			analytics.SendQualityEvent("smooth");
			string log = Output();

			// Facebook gets only the credit sink and the level, each with its parameters as JSON;
			// the level event has no value, hence the two spaces.
			Assert.Equal(new[] {
				"FB app event fb_mobile_spent_credits 30 {\"fentara_currency\":\"gems\",\"fentara_itemtype\":\"boost\",\"fentara_sku\":\"boost_1\"}",
				"FB app event fb_mobile_level_achieved  {\"fb_level\":4,\"fentara_score\":120}" }, Lines(log, "FB "));
			// AppsFlyer takes only the level and the quality event.
			Assert.Equal(new[] { APPSFLYER + "TrackLevelAchieved(4, 120)", APPSFLYER + "SendQualityEvent(smooth)" }, Lines(log, APPSFLYER));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FentaraUploadsBatchesInOrderAndRetriesAFailedOne() {
			Start(RuntimePlatform.LinuxPlayer);
			// Statuses go to the requests in arrival order: the purchase post and the first
			// analytics batch get 200, the second batch 500.
			using (var endpoint = new Endpoint(200, 200, 500)) {
				Services.GetInstance().ApplyRemoteParams(FentaraUrls(endpoint.Url));
				// Twelve events and a purchase are queued before any upload.
				for (int i = 1; i <= 12; i++) Analytics().SendEvent("Test", "Event" + i);
				Analytics().RegisterPurchase(Listing(), "order-1", "google", "feature", "inapp", "receipt", "sig");

				// Just under 5 s of game time sends nothing yet.
				Frames(4.9f);
				Assert.Empty(endpoint.Posts);
				// Then three posts arrive, the purchase first.
				FramesUntil(() => endpoint.Posts.Count == 3);
				// The batch refused with 500 is not sent again during the next 4.5 s.
				Frames(4.5f);
				Assert.Equal(3, endpoint.Posts.Count);
				// The fourth post repeats the refused batch.
				FramesUntil(() => endpoint.Posts.Count == 4);
				var posts = endpoint.Posts;

				Assert.Equal(new[] { "/purchases", "/analytics", "/analytics", "/analytics" }, posts.Select(p => p.path));
				Assert.Equal("order-1", Regs(posts[0].body).Single()["orderId"]);
				var first = Regs(posts[1].body);
				var rest = Regs(posts[3].body);
				// The first batch holds 10 records opening with GameLaunch, and the events of both
				// batches together come in the order sent, Event1 to Event12.
				Assert.Equal(10, first.Count);
				Assert.Equal(posts[2].body, posts[3].body);
				Assert.Equal("GameLaunch", first[0]["type"]);
				Assert.Equal(Enumerable.Range(1, 12).Select(i => "Event" + i),
					first.Concat(rest).Where(r => (string)r["type"] == "Event").Select(r => (string)r["action"]));
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PauseAndResumeReachFentaraAsSuspendAndResume() {
			Start(RuntimePlatform.LinuxPlayer);
			using (var endpoint = new Endpoint()) {
				Services.GetInstance().ApplyRemoteParams(FentaraUrls(endpoint.Url));
				// Pauses sent through the engine, not through IAnalytics, reach the upload as
				// well.
				EngineHost.SendApplicationPause(true);
				EngineHost.SendApplicationPause(false);
				FramesUntil(() => endpoint.Posts.Count == 1);
				Assert.Equal(new[] { "GameLaunch", "Suspend", "Resume" }, Regs(endpoint.Posts[0].body).Select(r => (string)r["type"]));
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FentaraQueueSurvivesARestart() {
			// World.Fresh returns the PlayerPrefs file, reused below so the second run reads what
			// the first saved.
			string prefs = World.Fresh();
			Scene();
			// No endpoint is set in the first run, so this event is only queued.
			Analytics().SendEvent("Test", "BeforeRestart");
			EngineHost.SendApplicationPause(true);
			Assert.Empty(EngineHost.Errors);
			// Reset, the same prefs file and World.Restart model quitting and launching again.
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			Scene();

			using (var endpoint = new Endpoint()) {
				Services.GetInstance().ApplyRemoteParams(FentaraUrls(endpoint.Url));
				FramesUntil(() => endpoint.Posts.Count == 1);
				var regs = Regs(endpoint.Posts[0].body);
				// The new run's GameLaunch comes after the first run's records, which kept their
				// order through the restart.
				Assert.Equal(new[] { "GameLaunch", "Event", "Suspend", "GameLaunch" }, regs.Select(r => (string)r["type"]));
				Assert.Equal("BeforeRestart", regs[1]["action"]);
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void RemoteDocumentReachesItsReceivers() {
			Start(RuntimePlatform.Android);
			using (var endpoint = new Endpoint()) {
				Output();
				// One document with sections for several receivers, including an unknown sku and
				// an unknown nobody section, neither of which may cause an error.
				Services.GetInstance().ApplyRemoteParams("{"
					+ "\"analytics\":{\"sample_rate\":25,\"fentara\":{\"url_analytics\":\"" + endpoint.Url + "remote\"}},"
					+ "\"facebook\":{\"read_permissions\":\"public_profile,user_friends\",\"publish_permissions\":\"publish_pages\"},"
					+ "\"products\":{\"ingame.coins1\":{\"pay_count\":7},\"no.such.sku\":{\"pay_count\":1},\"" + StoreParams.GetSKU("gemsPack1") + "\":{\"price\":2}},"
					+ "\"batch\":{\"gems\":{\"minutes_to_fill\":0,\"batch_fill_count\":40}},"
					+ "\"design\":{\"FUSION\":{\"autoSuccessFuses\":2}},"
					+ "\"nobody\":{\"takes\":1}}");

				Assert.Contains(GOOGLE_ANALYTICS + "SetSampleRate(25)", Output());
				// With no gems, the purchase refills the batch at once with 40 and pays 7 of them.
				var store = Services.GetInstance().GetStore();
				store.StartPurchase("ingame.coins1");
				// The pay_count of the remote products section becomes the listing's price.
				Assert.Equal(7, store.GetProductListing("ingame.coins1").price);
				Assert.Equal((33, 1000), (store.GetVCCount("gems"), store.GetVCCount("coins")));
				// A remote price sets the reference price, not the price.
				Assert.Equal(2, store.GetProductListing(StoreParams.GetSKU("gemsPack1")).referencePrice);
				var facebook = Services.GetInstance().GetFacebook();
				// The read permissions are private, so reflection reads them.
				Assert.Equal("public_profile,user_friends", facebook.GetType().GetField("readPermissions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(facebook));
				FBTestHooks.LogIn("me", "public_profile", "user_friends", "publish_actions");
				FBTestHooks.SetGraphAnswer("/me", "{\"id\":\"me\"}");
				facebook.Login();
				Assert.True(facebook.IsLoggedIn());
				// With publish_pages asked for remotely and only publish_actions granted, the
				// login succeeds without publish permission.
				Assert.False(facebook.HavePublishPermissions());
				FramesUntil(() => endpoint.Posts.Count == 1);
				// Uploads go to the remote URL as given, without the analytics suffix FentaraUrls
				// adds.
				Assert.Equal("/remote", endpoint.Posts[0].path);
				// The design section set a private static field of FusionPlatform.
				Assert.Equal(2, typeof(FusionPlatform).GetField("autoSuccessFuses", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
				// Design values stay for the process: the default goes back for the other tests.
				Services.GetInstance().ApplyRemoteParams("{\"design\":{\"FUSION\":{\"autoSuccessFuses\":10}}}");
			}
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FacebookWithNobodyLoggedInFailsAndAnswersAnEmptyLeaderboard() {
			var ps = Start(RuntimePlatform.Android);
			var facebook = Services.GetInstance().GetFacebook();
			int updates = 0;
			MessageLeaderboardScores board = null;
			ps.OnFacebookAccountUpdate += () => updates++;
			ps.OnLeaderboardScores += m => board = m;

			// Crashlytics.Lines outlives the test, so only the lines this login adds are counted.
			int failures = Crashlytics.Lines.Count(l => l.StartsWith("Facebook login error!"));

			facebook.Login();
			// The frames let the login finish before the checks.
			Frames(1.5f);
			facebook.GetLeaderboardScores(10);

			Assert.False(facebook.IsLoggedIn());
			Assert.Equal(failures + 1, Crashlytics.Lines.Count(l => l.StartsWith("Facebook login error!")));
			// A failed login still tells the game once, and the leaderboard is answered empty
			// rather than left unanswered.
			Assert.Equal(1, updates);
			Assert.Equal("leaderboard.facebook", board.leaderboard);
			Assert.Empty(board.scores);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void FacebookUserGetsRanksPermissionsEmailAndHigherScoresOnly() {
			var ps = Start(RuntimePlatform.Android);
			var facebook = Services.GetInstance().GetFacebook();
			MessageLeaderboardScores board = null;
			ps.OnLeaderboardScores += m => board = m;
			FBTestHooks.LogIn("me");
			// The declined email is left out of the permissions; the granted ones keep their
			// order.
			FBTestHooks.SetGraphAnswer("/me/permissions", "{\"data\":[{\"permission\":\"public_profile\",\"status\":\"granted\"},"
				+ "{\"permission\":\"user_friends\",\"status\":\"granted\"},{\"permission\":\"email\",\"status\":\"declined\"},"
				+ "{\"permission\":\"publish_actions\",\"status\":\"granted\"}]}");
			FBTestHooks.SetGraphAnswer("/me", "{\"id\":\"me\",\"name\":\"Me\",\"email\":\"me@example.com\"}");
			FBTestHooks.SetGraphAnswer("/YOUR_FACEBOOK_APP_ID/scores", "{\"data\":["
				+ "{\"score\":900,\"user\":{\"id\":\"ann\",\"name\":\"Ann\"}},{\"score\":800,\"user\":{\"id\":\"bob\",\"name\":\"Bob\"}},"
				+ "{\"score\":500,\"user\":{\"id\":\"cid\",\"name\":\"Cid\"}},{\"score\":400,\"user\":{\"id\":\"me\",\"name\":\"Me\"}}]}");
			FBTestHooks.SetGraphAnswer("/me/scores", "{\"data\":[{\"score\":400}]}");
			// A best score of 650 is reached before login.
			Analytics().LevelAchieved(3, 650, false);
			Output();

			facebook.Login();
			Frames(1.5f);
			Assert.Contains(APPSFLYER + "SetUserEmail(me@example.com)", Output());
			Assert.True(facebook.IsLoggedIn());
			Assert.Equal(new[] { "public_profile", "user_friends", "publish_actions" }, facebook.GetPermissions());

			facebook.GetLeaderboardScores(2);
			// Asked for 2, the board gives first place and the player, who is 4th of 4; the
			// player's entry shows the local best 650, not the 400 the server has.
			Assert.Collection(board.scores,
				p => Assert.Equal((1, "Ann", 900, false), (p.rank, p.name, p.score, p.self)),
				p => Assert.Equal((4, "Me", 650, true), (p.rank, p.name, p.score, p.self)));
			// The friends count is the four entries of the scores reply.
			Assert.Equal(4, Services.GetInstance().GetGameMetrics().GetFacebookFriends());

			int sent = Crashlytics.Lines.Count(l => l == "Submited score to Facebook.");
			// 400 does not beat the 400 in /me/scores and sends nothing; 650 does and is sent
			// once.
			facebook.SubmitScore(400);
			Assert.Equal(sent, Crashlytics.Lines.Count(l => l == "Submited score to Facebook."));
			facebook.SubmitScore(650);
			Assert.Equal(sent + 1, Crashlytics.Lines.Count(l => l == "Submited score to Facebook."));

			// A permissions reply that fails empty leaves no permissions, and the game still hears of the login.
			int updates = 0;
			ps.OnFacebookAccountUpdate += () => updates++;
			// An empty permissions reply makes the login fail.
			FBTestHooks.SetGraphAnswer("/me/permissions", "");
			facebook.Login();
			Frames(1.5f);
			Assert.Equal(1, updates);
			Assert.False(facebook.IsLoggedIn());

			// A user data reply that is not JSON logs out, and the game hears of it.
			FBTestHooks.SetGraphAnswer("/me", "Service Unavailable");
			facebook.Login();
			Frames(1.5f);
			// Each of the two failing logins told the game once, and the bad user data left an
			// empty user id.
			Assert.Equal((2, ""), (updates, facebook.GetUserId()));
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void CustomDimensionTriggersAndDebugHUD() {
			Start(RuntimePlatform.LinuxPlayer, hud: true);
			var analytics = Analytics();
			var calls = new List<(CustomDimensionTrigger, IGameMetrics, string)>();

			// Setting the callback calls it at once with the Constructor trigger, then once per
			// EnterScreen, LevelAchieved and remote params version; only the version passes data,
			// as text.
			analytics.SetCustomDimensionCallback((trigger, metrics, data) => calls.Add((trigger, metrics, data)));
			analytics.EnterScreen("Store");
			analytics.LevelAchieved(1, 10, true);
			analytics.SetRemoteParamsVersion(4);
			// 60 frames of 1/60 s make one second, so the HUD reports 60 frames per second, and it
			// shows the last screen entered.
			Frames(1f, 1f / 60);

			var gameMetrics = Services.GetInstance().GetGameMetrics();
			Assert.Equal(new[] {
				(CustomDimensionTrigger.Constructor, gameMetrics, (string)null), (CustomDimensionTrigger.EnterScreen, gameMetrics, null),
				(CustomDimensionTrigger.LevelAchieved, gameMetrics, null), (CustomDimensionTrigger.RemoteParamsVersion, gameMetrics, "4") }, calls);
			var hud = UnityEngine.Object.FindObjectOfType<DebugHUD>();
			Assert.Equal("Store", hud.screenField.text);
			Assert.Equal("60", hud.fpsField.text);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
