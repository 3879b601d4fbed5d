/*
 * Tests that the game's persistent storage keeps registered objects across restarts over one
 * PlayerPrefs file, and that it refuses tampered or other-format keys. They also check that it
 * adopts or refuses cloud saves delivered through PlatformServices. Each test begins with
 * World.Fresh and builds the scene's PlatformServices through Start, then uses Restart over the
 * same prefs path to play a new launch; Restart first requires that no engine errors were logged.
 * Cloud saves are seen through the dummy game services' log lines, which LastCloudSave reads and
 * CloudSavesDuring counts. SendCloudState feeds them back in as the JSON message PlatformServices
 * receives.
 */
using System;
using System.Linq;
using Fabric.Crashlytics;
using TaldeDex;
using TaldeDex.Internal;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class StorageTests {
		[Serializable]
		public class Saved {
			public string name;
			public int count;
			public SerializableDictionary<string, int> items = new SerializableDictionary<string, int>();
		}

		static Saved Sample() {
			var s = new Saved { name = "tower", count = 7 };
			s.items["gold"] = 3;
			s.items["wood"] = 12;
			return s;
		}

		static void AssertSample(Saved s) {
			Assert.Equal(("tower", 7), (s.name, s.count));
			// The pairs are sorted by key before comparing, so the dictionary's own enumeration
			// order cannot fail the assertion.
			Assert.Equal(new[] { ("gold", 3), ("wood", 12) }, s.items.Select(kv => (kv.Key, kv.Value)).OrderBy(x => x.Key));
		}

		// The scene's PlatformServices, then the services over it, as the game starts.
		static PersistentStorageGameServices Start() {
			// PlatformServices has to exist in the scene before Services.GetInstance is asked for
			// storage; the cast throws if the storage is not the game-services kind.
			new GameObject("PlatformServices").AddComponent<PlatformServices>();
			return (PersistentStorageGameServices)Services.GetInstance().GetPersistentStorage();
		}

		// The game starts again over the same PlayerPrefs file, in a new scene.
		static PersistentStorageGameServices Restart(string prefs) {
			// Errors are checked before Reset, so errors logged by the previous launch fail the
			// test instead of being cleared unseen.
			Assert.Empty(EngineHost.Errors);
			EngineHost.Reset();
			EngineHost.SetPlayerPrefsFile(prefs);
			World.Restart();
			return Start();
		}

		static GameMetrics Metrics() { return (GameMetrics)Services.GetInstance().GetGameMetrics(); }

		// The hash:data string the last save handed to the game services (the dummy logs it).
		static string LastCloudSave() {
			// Last throws if no SaveGameState line was logged, so a missing cloud save fails here.
			string line = Crashlytics.Lines.Last(l => l.StartsWith("TaldeDex.GameServicesDummy::SaveGameState("));
			// Takes the text after the first ", " and drops the closing parenthesis; a line ending
			// in "SaveGameState(a, h:d)" yields "h:d".
			return line.Substring(line.IndexOf(", ") + 2).TrimEnd(')');
		}

		// How many saves reached the game services after the given action (the log keeps its last lines only).
		static int CloudSavesDuring(Action action) {
			// A fresh GUID marks where this action's lines begin, so saves logged before it are
			// not counted.
			string mark = Guid.NewGuid().ToString();
			Crashlytics.Log(mark);
			action();
			// If the log has already dropped the mark, SkipWhile passes over every line and the
			// count is 0.
			return Crashlytics.Lines.SkipWhile(l => l != mark).Count(l => l.StartsWith("TaldeDex.GameServicesDummy::SaveGameState("));
		}

		static void SendCloudState(long playtime, string data) {
			// The message carries the play time in milliseconds and the data string, the same two
			// fields a save produced.
			UnityEngine.Object.FindObjectOfType<PlatformServices>().SendMessage("SendGameStateLoaded",
				MiniJSON.Json.Serialize(new System.Collections.Generic.Dictionary<string, object> { { "playtime", playtime }, { "data", data } }));
		}

		[Fact]
		public void LocalSaveComesBackAfterRestart() {
			string prefs = World.Fresh();
			var local = new PersistentStoragePlayerPrefs();
			// Version 3 is stored with the key and read back by GetKeyVersion after the restart.
			local.Register("save", Sample(), 3);
			local.Register("other", new Saved { name = "second" }, 1);
			local.SaveAll();

			EngineHost.SetPlayerPrefsFile(prefs);
			// A new instance over the same prefs file stands for a new launch; HasKey,
			// GetKeyVersion and Load all work without registering the keys again.
			var again = new PersistentStoragePlayerPrefs();

			Assert.True(again.HasKey("save"));
			Assert.Equal(3, again.GetKeyVersion("save"));
			AssertSample(again.Load<Saved>("save"));
			Assert.Equal("second", again.Load<Saved>("other").name);
		}

		[Fact]
		public void TamperedOrOtherFormatKeysAreNotLoadedAndDeletesRemove() {
			World.Fresh();
			var local = new PersistentStoragePlayerPrefs();
			local.Register("save", Sample(), 3);
			local.Register("other", Sample(), 3);
			local.Register("third", Sample(), 3);
			local.SaveAll();

			char[] stored = PlayerPrefs.GetString("save").ToCharArray();
			// The ternary makes sure the character really changes, from 'A' to 'B' and from
			// anything else to 'A', so the stored string no longer matches.
			stored[20] = stored[20] == 'A' ? 'B' : 'A';
			PlayerPrefs.SetString("save", new string(stored));
			// The _v int holds version 3 in its low 16 bits and 2 in its high 16 bits (131075),
			// which the storage does not load as its own format.
			PlayerPrefs.SetInt("other_v", 3 | (2 << 16));

			Assert.False(local.HasKey("save"));
			// Load on a refused key still returns an object, with default fields, so name is null
			// rather than the object itself.
			Assert.Null(local.Load<Saved>("save").name);
			Assert.False(local.HasKey("other"));
			Assert.Null(local.Load<Saved>("other").name);

			local.DeleteKey("third");
			Assert.False(local.HasKey("third"));
			local.Register("fourth", Sample(), 3);
			local.SaveAll();
			Assert.True(local.HasKey("fourth"));
			// DeleteAll also removes a key that was registered and saved after DeleteKey.
			local.DeleteAll();
			Assert.False(local.HasKey("fourth"));
		}

		// Saves a sample to the cloud after 30 s of play, then changes it locally; t is the play time saved.
		static string SaveSampleToCloudThenChangeIt(out PersistentStorageGameServices storage, out long t) {
			World.Fresh();
			storage = Start();
			EngineHost.Frame(30f);
			// After a 30 s frame, t is about 30000; callers send t or t + 60000 as the cloud play
			// time.
			t = (long)Metrics().GetPlayTime().TotalMilliseconds;
			var saved = Sample();
			storage.Register("save", saved, 3);
			Assert.Equal(1, CloudSavesDuring(storage.SaveToCloud));
			string data = LastCloudSave();
			// The registered object is changed after the save, so a later Load shows "changed"
			// unless the cloud data was put back.
			saved.name = "changed";
			return data;
		}

		[Fact]
		public void CloudSaveComesBackWhenNewerAndValid() {
			string data = SaveSampleToCloudThenChangeIt(out var storage, out long t);

			// A cloud play time 60 s ahead of the local one counts as newer, so the saved sample
			// is restored.
			SendCloudState(t + 60000, data);

			AssertSample(storage.Load<Saved>("save"));
			Assert.Equal(3, storage.GetKeyVersion("save"));
			Assert.Empty(EngineHost.Errors);
		}

		static void BuyGemPack() {
			// paid makes the dummy billing answer the in-app purchase as paid; finally puts it
			// back so later purchases stay unpaid.
			StoreDummy.paid = true;
			try {
				Services.GetInstance().GetStore().StartPurchase(StoreParams.GetSKU("gemsPack1"));
			} finally {
				StoreDummy.paid = false;
			}
		}

		// The game restarts on an adopted cloud save: the running store, the fusion button's memento and
		// the local metadata hold it, and what follows is kept.
		[Fact]
		public void AdoptedCloudSaveBecomesTheRunningGamesData() {
			World.Fresh();
			var storage = Start();
			BuyGemPack();
			// The gem pack purchase sets the fusion button's free fuse, which the cloud save then
			// carries.
			Assert.True(GoToFussionScreenButton.freeFuse);
			EngineHost.Frame(30f);
			storage.SetMetadata("playerid", "p1");
			storage.SaveToCloud();
			string data = LastCloudSave();

			// A second fresh world stands for another device with empty prefs; prefs is kept for
			// the restart at the end.
			string prefs = World.Fresh();
			storage = Start();
			EngineHost.Frame(10f);
			// Cleared here so only adopting the cloud save can make it true again.
			GoToFussionScreenButton.freeFuse = false;
			// 30000 ms is ahead of the 10 s played on this device, so the save is adopted; the
			// following frame lets the game restart onto it.
			SendCloudState(30000, data);
			EngineHost.Frame(1f);

			Assert.True(storage.restartingCloudSave);
			Assert.Equal("p1", ((PersistentStorageGameServices)Services.GetInstance().GetPersistentStorage()).LocalMetadata["playerid"]);
			Assert.Equal(100, Services.GetInstance().GetStore().GetVCCount("gems"));
			Assert.True(GoToFussionScreenButton.freeFuse);
			BuyGemPack();
			GoToFussionScreenButton.freeFuse = false;
			EngineHost.SendApplicationQuit();
			Restart(prefs);
			// 100 gems come from the adopted save and 100 from the purchase after it, so data
			// changed after adoption survives the quit and restart.
			Assert.Equal(200, Services.GetInstance().GetStore().GetVCCount("gems"));
			Assert.False(GoToFussionScreenButton.freeFuse);
			// 30 s from the cloud save plus the one frame after adoption gives 31 s.
			Assert.Equal(TimeSpan.FromSeconds(31), Metrics().GetPlayTime());
		}

		[Fact]
		public void CloudSaveIsRefusedWhenNotNewerOrTamperedAndSkippedWhenDisabled() {
			string data = SaveSampleToCloudThenChangeIt(out var storage, out long t);

			// An equal play time is not newer, so the local "changed" object stays.
			SendCloudState(t, data);
			Assert.Equal("changed", storage.Load<Saved>("save").name);

			char[] tampered = data.ToCharArray();
			// 30 characters past the colon lands inside the data, after the hash, so the hash
			// check refuses it even though the play time is newer.
			int i = data.IndexOf(':') + 30;
			tampered[i] = tampered[i] == 'A' ? 'B' : 'A';
			SendCloudState(t + 60000, new string(tampered));
			Assert.Equal("changed", storage.Load<Saved>("save").name);

			storage.ConflictResolveDisable();
			Assert.Equal(0, CloudSavesDuring(storage.SaveToCloud));
			// Disabling stores _CLOUDSAVE as false; the default of true passed here is not what
			// comes back.
			Assert.False(new GameSettings().GetBool("_CLOUDSAVE", true));
			Assert.Empty(EngineHost.Errors);
		}

		// A cloud save binds only the types that the game's saves hold: the avatars' states come back, a
		// save that also holds another type is refused.
		[Fact]
		public void CloudSaveHoldingATypeNoSaveHoldsIsRefused() {
			World.Fresh();
			var storage = Start();
			EngineHost.Frame(30f);
			var avatars = new AvatarSettings.Memento();
			avatars.avatars.Add(new AvatarSettings.State { id = "white", stock = 2 });
			storage.Register("avatars", avatars, 1);
			storage.SaveToCloud();
			string data = LastCloudSave();
			// Version is a type none of the game's saves hold, so the second cloud save holds it
			// besides the avatars.
			storage.Register("version", new Version(1, 2), 1);
			storage.SaveToCloud();
			string other = LastCloudSave();

			World.Fresh();
			storage = Start();
			// The foreign type makes LoadFromCloud throw while binding, rather than return false.
			Assert.Throws<System.Runtime.Serialization.SerializationException>(() => storage.LoadFromCloud(60000, other));
			Assert.True(storage.LoadFromCloud(60000, data));
			// LoadFromCloud only accepts the remote state; ConflictResolveRemote applies it before
			// Load reads the avatars.
			storage.ConflictResolveRemote();
			Assert.Equal(2, storage.Load<AvatarSettings.Memento>("avatars").avatars.Single(a => a.id == "white").stock);
		}

		[Fact]
		public void SaveKeepsPlayTimeInMetadataAndAnyPlayerIdFitsWhileSignedOut() {
			string prefs = World.Fresh();
			var storage = Start();
			EngineHost.Frame(12.5f);
			// 12.5 s plus 0.5 s is stored as 13000 ms, a long.
			EngineHost.Frame(0.5f);

			storage.SaveAll();

			Assert.Equal(13000L, storage.LocalMetadata["playtime"]);
			// With no player signed in, any stored player id passes the check.
			Assert.True(storage.CheckPlayerId());
			Assert.Equal(13000L, Restart(prefs).LocalMetadata["playtime"]);
		}

		[Fact]
		public void PauseAndQuitSaveEverythingAlsoToTheCloud() {
			string prefs = World.Fresh();
			var storage = Start();
			storage.Register("save", Sample(), 3);

			// One pause makes exactly one save reach the game services and also saves locally, as
			// the restart below shows.
			Assert.Equal(1, CloudSavesDuring(() => EngineHost.SendApplicationPause(true)));

			storage = Restart(prefs);
			var saved = storage.Load<Saved>("save");
			AssertSample(saved);
			// Load returns the live registered object, so changing count before quitting saves 8.
			saved.count = 8;
			EngineHost.SendApplicationQuit();
			Assert.Equal(8, Restart(prefs).Load<Saved>("save").count);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void PlayTimeGrowsWithUnscaledTimeAndIsSaved() {
			string prefs = World.Fresh();
			var storage = Start();
			// With timeScale at 0, the 2 s and 3 s frames still add 5 s, so play time counts
			// unscaled time.
			Time.timeScale = 0f;
			EngineHost.Frame(2f);
			EngineHost.Frame(3f);
			Assert.Equal(TimeSpan.FromSeconds(5), Metrics().GetPlayTime());

			// A scene load brings the scene's own PlatformServices; the SDK's first one goes on counting.
			EngineHost.SetSceneBuilder(name => new GameObject("PlatformServices").AddComponent<PlatformServices>());
			// The scene load brings a second PlatformServices; one 1 s frame takes play time from
			// 5 to 6 s, counted once.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
			EngineHost.Frame(1f);
			EngineHost.SetSceneBuilder(null);
			Assert.Equal(TimeSpan.FromSeconds(6), Metrics().GetPlayTime());

			storage.SaveAll();
			Restart(prefs);
			EngineHost.Frame(1f);

			// 6 s saved before the restart plus the 1 s frame after it gives 7 s.
			Assert.Equal(TimeSpan.FromSeconds(7), Metrics().GetPlayTime());
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void MetricsKeepBestScoreFeaturesSpenderAndHandednessThroughRestart() {
			string prefs = World.Fresh();
			var storage = Start();
			var analytics = Services.GetInstance().GetAnalytics();
			Assert.Equal("non_spender", Metrics().GetSpenderProfile());

			analytics.LevelAchieved(1, 300, false);
			analytics.LevelAchieved(2, 120, false);
			analytics.SinkVirtualResource("gems", 50, "feature", "feature.noads");
			analytics.SinkVirtualResource("gems", 5, "boost", "boost.fusion_1");
			analytics.RegisterPurchase(new ProductListing { sku = "gems.pack1", price = 0.99, currency = "EUR" }, "o1", "google", "gempack", "inapp", "", "");
			analytics.RegisterPurchase(new ProductListing { sku = "feature.vip", price = 1.99, currency = "EUR" }, "o2", "google", "feature", "inapp", "", "");
			analytics.SetLeftHanded(true);
			storage.SaveAll();
			Restart(prefs);

			var m = Metrics();
			// Score 300 stays the best over the later 120; one feature sink gives one unlocked
			// feature, the "feature" purchase one bought feature, and any purchase a spender
			// profile.
			Assert.Equal((300, 1, 1, "spender", true), (m.GetMaxScoreAchieved(), m.GetFeaturesUnlocked(), m.GetFeaturesBought(), m.GetSpenderProfile(), m.IsLeftHanded()));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
