/*
 * Keeps the game's save data in memory, mirrors it to PlayerPrefs through a
 * PersistentStoragePlayerPrefs, and exchanges it with the platform's cloud save. Callers Load or
 * Register objects, which are tracked as MementoRef entries. SaveAll copies the shareable entries
 * into memento and writes everything locally; SaveToCloud then serializes memento with
 * BinaryFormatter, compresses, base64-encodes and signs it. Incoming cloud data passes
 * LoadFromCloud, CheckCloudData and ProcessCloudData, then waits in pendingMemento until a
 * ConflictResolve method adopts or drops it. The loaded flag blocks uploads until the cloud state
 * is settled, and savingToCloud blocks a second upload until GameCenterSaveComplete.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using ICSharpCode.SharpZipLib.GZip;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace TaldeDex.Internal
{
	// Persistent data storage
	public class PersistentStorageGameServices : IPersistentStorage
	{

		// Enclosure for save data
		[Serializable]
		public class Memento
		{

			// Serializable objects
			public SerializableDictionary<string, Data> values = new SerializableDictionary<string, Data>();
			/// <summary>
			/// Holds the player id and play time stamped by SaveLocalMetadata plus anything set
			/// through SetMetadata; this same dictionary instance is registered with local storage
			/// under KEY_METADATA.
			/// </summary>
			public SerializableDictionary<string, object> metadata = new SerializableDictionary<string, object>();
		};

		// A serializable data box
		[Serializable]
		public class Data
		{

			/// <summary>
			/// The caller's version number for the stored object, returned by GetKeyVersion and
			/// passed back to Register when a cloud memento is adopted.
			/// </summary>
			public int version;
			public object value;

			public Data()
			{
				version = 0;
				value = null;
			}

			public Data(int v, object o)
			{	
                version = v;
                value = o;
			}

		};

		// A reference to an object that should be stored
		private class MementoRef
		{

			public string key;
			public int version;
			public object obj;
			/// <summary>
			/// When true, SaveAll removes the key from memento.values, so the object is written to
			/// PlayerPrefs but never uploaded.
			/// </summary>
			public bool localOnly;
		};

		// Signed data serialized
		[Serializable]
		public struct BoxedMemento
		{
			/// <summary>
			/// Checked against SAVE_VERSION in ProcessCloudData; any other value makes the cloud
			/// data be rejected.
			/// </summary>
			public int version;
			public object memento;
		}

		// Binds only the types a save holds: those of this storage's assembly and of the registered
		// objects, and the runtime's values and collections that they use (a dictionary saves its
		// keys' comparer as a GenericEqualityComparer)
		private class SaveBinder : SerializationBinder
		{
			/// <summary>
			/// Generic entries are open definitions, matched only after every type argument passes:
			/// List&lt;string&gt; passes through string and List&lt;&gt;. A runtime type that is
			/// not listed, such as an array, passes only when registered as exactly that type.
			/// </summary>
			private static readonly Type[] RUNTIME_TYPES = { typeof(object), typeof(string), typeof(System.Collections.Generic.List<>),
				typeof(System.Collections.Generic.KeyValuePair<,>), System.Collections.Generic.EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };
			/// <summary>
			/// Exact runtime types of the objects tracked when the binder was built; types
			/// registered afterwards are not included.
			/// </summary>
			private System.Collections.Generic.HashSet<Type> registered = new System.Collections.Generic.HashSet<Type>();

			public SaveBinder(System.Collections.Generic.IEnumerable<MementoRef> refs)
			{
				foreach (MementoRef it in refs)
				{
					if (it.obj != null) registered.Add(it.obj.GetType());
				}
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				// A name that does not resolve is rejected like a disallowed type, and the
				// exception ends the whole deserialization.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !Allowed(type))
					throw new SerializationException("Type not allowed in a cloud save: " + typeName);
				return type;
			}

			private bool Allowed(Type type)
			{
				// Exact match first, so a registered List<Foo> passes here even if Foo alone would
				// not.
				if (type.IsPrimitive || registered.Contains(type))
					return true;
				if (type.IsGenericType)
				{
					// Each type argument must pass on its own, recursively, before the open
					// definition is checked.
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!Allowed(arg)) return false;
					}
					type = type.GetGenericTypeDefinition();
				}
				// Anything declared in this storage's assembly passes, as do the listed runtime
				// types.
				return type.Assembly == typeof(SaveBinder).Assembly || Array.IndexOf(RUNTIME_TYPES, type) >= 0;
			}
		}

		/// <summary>
		/// The current save; SaveAll fills it from the registered refs, and an adopted cloud
		/// memento replaces it wholesale.
		/// </summary>
		private Memento memento = new Memento();
		/// <summary>
		/// Live objects by key; only these are written by SaveAll, and their types decide what
		/// SaveBinder accepts.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, MementoRef> mementos = new System.Collections.Generic.Dictionary<string, MementoRef>();
		/// <summary>
		/// Cloud memento that passed the hash and version checks, held until ConflictResolveRemote
		/// adopts it or another resolution sets it to null.
		/// </summary>
		private Memento pendingMemento;
		private GameMetrics metrics;
		private IGameServicesInternal gameServices;
		private PersistentStoragePlayerPrefs localStorage;
		private GameSettings gameSettings;
		private const int SAVE_VERSION = 2;
		/// <summary>
		/// False until the cloud state is settled (no data, rejected data, or a conflict
		/// resolution); while false, SaveToCloud only saves locally.
		/// </summary>
		private bool loaded = false;

		// Metadata support
		private const string KEY_METADATA = "_METDATA";
		private const int VERSION_METADATA = 1;
		private const string METADATA_PLAYERID = "playerid";
		private const string METADATA_PLAYTIME = "playtime";

		/// <summary>
		/// Set when an upload starts; cleared by GameCenterSaveComplete, by the opt-out early
		/// return, or by an exception.
		/// </summary>
		private bool savingToCloud = false;

		// KEY used in save data validation
		private const string KEY = "<CLOUD_SAVE_SIGNING_KEY>";



		// Constructor
		public PersistentStorageGameServices(IGameServicesInternal gameServices, 
			PersistentStoragePlayerPrefs localStorage)
		{
			
			this.gameServices = gameServices;
			this.localStorage = localStorage;

			// Load metadata
			if (localStorage.HasKey(KEY_METADATA)) {
				// Restores metadata from the previous run, such as the stamped player id; local
				// Load returns a new dictionary when the stored entry fails its checks.
				memento.metadata = localStorage.Load<SerializableDictionary<string, object>>(KEY_METADATA);
			}
			// Registering the very dictionary memento.metadata points to makes later SetMetadata
			// and SaveLocalMetadata changes reach PlayerPrefs on the next localStorage.SaveAll.
			localStorage.Register<SerializableDictionary<string, object>>(KEY_METADATA, memento.metadata, VERSION_METADATA);
		}

		// Has the game restarted for cloud save?
		public bool restartingCloudSave 
		{
			// Kept directly in PlayerPrefs so it survives a restart; GameCenterSaveComplete resets
			// it, and local storage's DeleteAll also erases it.
			get { return PlayerPrefs.GetInt("restartingCloudSave", 0) != 0; }
			set { PlayerPrefs.SetInt("restartingCloudSave", value ? 1 : 0); }
		}

		// Metadata
		public SerializableDictionary<string, object> LocalMetadata
		{
			get { return memento.metadata; }
			private set {  }
		}

		public SerializableDictionary<string, object> RemoteMetadata 
		{
			// Only meaningful after ProcessCloudData has set pendingMemento and before a conflict
			// resolution adopts or clears it.
			get { return pendingMemento.metadata; }
			private set {  }

		}

		// Have to make sure there's a valid player id before we attempt cloud save
		public bool CheckPlayerId()
		{

			// If not signed in, don't check anything
			IGameServices instance = gameServices.GetPublicInterface();
			if (!instance.IsSignedIn())
				return true;

			// If we don't have an ID, we can save to any account
			if (!memento.metadata.ContainsKey(METADATA_PLAYERID))
				return true;

			// Our ID should match this account
			return ((string) memento.metadata[METADATA_PLAYERID]).Equals(instance.GetPlayerId());
		}

		// Get the AB version that was saved when the game last shut down
		public int GetSavedABVersion()
		{
			return localStorage.GetSavedABVersion();
		}

		public void SetGameMetrics(GameMetrics metrics)
		{
			this.metrics = metrics;
		}

		public void SetGameSettings(GameSettings gameSettings)
		{
			this.gameSettings = gameSettings;
		}

		// Key exists?
		public bool HasKey(string key)
		{
			// True for keys in the current memento, saved or adopted from the cloud, even without
			// a valid PlayerPrefs entry; otherwise local storage's version and hash checks decide.
			return memento.values.ContainsKey(key) || localStorage.HasKey(key);
		}

		// Returns the version number of a particular key
		public int GetKeyVersion(string key)
		{
            Data data;
			if (memento.values.TryGetValue(key, out data))
                return data.version;
			// Local storage returns only the low 16-bit user part of the stored version, and 0 for
			// a key never saved.
			return localStorage.GetKeyVersion(key);
		}

		// Programatically register ab testing key (used to migrate from old test to new test)
		public void RegisterABKey()
		{
			localStorage.RegisterABKeyAndSave();
		}

		// Load from memento
		public T Load<T>(string key, bool localOnly = false) where T : class, new()
		{
			
			// Exists in memento
			Data data;
			T obj;
			int version;
            // localOnly bypasses the memento, so a local-only key is always read from PlayerPrefs
            // even when an adopted cloud memento holds a value for it.
            if (!localOnly && memento.values.TryGetValue(key, out data)) {
				obj = (T) data.value;
				version = data.version;
			} else {
				// Returns a new T when the entry is missing or fails its version or hash check; a
				// key never saved then gets version 0.
				obj = localStorage.Load<T>(key);
				version = localStorage.GetKeyVersion(key);
			}

			// Register a copy with us
			Register<T>(key, obj, version, localOnly);

			// Done
			return obj;

		}

		// Delete all data
		public void DeleteAll()
		{

			// Delete all!
			memento = new Memento();
			mementos = new System.Collections.Generic.Dictionary<string, MementoRef>();
			// Clears every PlayerPrefs key, not only those of registered objects.
			localStorage.DeleteAll();

			// Reregister metadata
			localStorage.Register(KEY_METADATA, memento.metadata, VERSION_METADATA);

            // Runs SaveAll on the emptied state and, when loaded and cloud saving is on, uploads
            // it so the cloud copy is emptied too.
            SaveToCloud();

		}

        // Forcibly reload data
        public void ReloadData()
        {

            memento = new Memento();
            mementos = new System.Collections.Generic.Dictionary<string, MementoRef>();
            localStorage.DeleteAll();

            localStorage.Register(KEY_METADATA, memento.metadata, VERSION_METADATA);

            // Unlike DeleteAll nothing is uploaded, and with loaded false later SaveToCloud calls
            // stay local until the cloud state is settled again.
            loaded = false;

        }

		// Serialize and save data to cloud
		public void SaveToCloud()
		{

			// Ignore duplicate requests
			if (savingToCloud == true)
			{
				Log.d("Already saving game to cloud. Ignoring...");
				return;
			}
			// Stays set after a successful call until GameCenterSaveComplete, so further requests
			// are ignored while the platform is still saving.
			savingToCloud = true;

			// Save everything we have locally first
			SaveAll();

			// Don't save local data to remote if user has opted out
			if (!loaded || !gameSettings.GetBool("_CLOUDSAVE", true)) {
				// The local SaveAll above has already run; only the upload is skipped.
				savingToCloud = false;
				return;
			}
			
			// Create signed data to pass to the server to store
			BoxedMemento boxed = new BoxedMemento();
			boxed.version = SAVE_VERSION;
			boxed.memento = memento;
			try
			{
				// BinaryFormatter writes into gzip, gzip into a base64 transform and that into s,
				// so s ends up holding the ASCII base64 text of the compressed data.
				using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(KEY)))
				using (MemoryStream s = new MemoryStream()) 
				using (ToBase64Transform b64 = new ToBase64Transform())
				using (CryptoStream cs = new CryptoStream(s, b64, CryptoStreamMode.Write))
				using (GZipOutputStream stream = new GZipOutputStream(cs))
				{
					StringBuilder builder = new StringBuilder();
					// Serialize
					BinaryFormatter bf = new BinaryFormatter();
					bf.Serialize(stream, boxed);
                    // Closing flushes the gzip trailer and the final base64 block through the
                    // chain; reading s before this would give truncated data.
                    stream.Close();

                    byte[] dataB = s.ToArray();
                    // The HMAC covers the base64 text bytes, which LoadFromCloud rebuilds with
                    // Encoding.ASCII from the part after the colon. Base64 has no ':', so
                    // "hash:payload" splits back into exactly two parts.
                    builder.Append(Convert.ToBase64String(hmac.ComputeHash(dataB)));
                    builder.Append(':');
                    builder.Append(Encoding.ASCII.GetString(dataB));

                    Log.d("Saving game state to cloud.");
                    // Completion is reported later through GameCenterSaveComplete, which clears
                    // savingToCloud.
                    gameServices.SaveGameState(metrics.GetPlayTime(), builder.ToString());

                    // Update our metadata locally
                    SaveLocalMetadata();

					// Save to disk
                    localStorage.SaveAll();

				}
			}
			// A save that throws is not in flight, so later requests are not ignored
			catch (Exception)
			{
				savingToCloud = false;
				throw;
			}
		}

		// The save was complete
		public void GameCenterSaveComplete()
		{
			savingToCloud = false;
			restartingCloudSave = false;
		}

		// Process the game state received from the server
		public bool LoadFromCloud(long playTime, string data)
		{

			// Check playtime as early as fucking possible so we don't waste a ton of time getting to this stage on a memento that won't be used
			Log.d("Got clound memento playtime = {0}", playTime);
			// A valid string holds exactly one ':'; parts after the second are ignored.
			string[] split = data.Split(new char[] { ':' });

			// Invalid data
			if (split.Length < 2)
			{
				Log.e("Invalid cloud memento, split did not find two parts!");
				// Setting loaded on every rejection lets later SaveToCloud calls upload the local
				// state over the unusable cloud copy.
				loaded = true;
				return false;
			}
				
			// Convert to bytes
			byte[] dataB = Encoding.ASCII.GetBytes(split[1]);

			// Check data validity
			if (!CheckCloudData(dataB, split[0]))
			{
				loaded = true;
				return false;
			}

			// Is it older than our current playtime Under the assumption that spending is impossible?
			long playtimeMillis = (long)metrics.GetPlayTime().TotalMilliseconds;
			// Example: a local 120000 ms against a cloud 90000 ms, or an equal value, ignores the
			// cloud copy; a cloud 150000 ms goes on to ProcessCloudData.
			if (playtimeMillis >= playTime)
			{
				Log.d("Current playtime {0} is greater than cloud memento playtime {1}. Ignoring...", playtimeMillis, playTime);
				loaded = true;
				return false;
			}

			// Process cloud data
			return ProcessCloudData(dataB);

		}

		// Make sure the data is valid
		public bool CheckCloudData(byte[] dataB, string goodHash)
		{
			// Generate hash
			string hash = string.Empty;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(KEY)))
			{
				// Uses the same KEY as SaveToCloud; the check compares the base64 strings.
				hash = Convert.ToBase64String(hmac.ComputeHash(dataB));
			}

			// Bad!
			if (!hash.Equals(goodHash))
			{
				Log.e("Failed hash check for cloud load!");
				return false;
			}

			// Good
			return true;
		}

		// Extract the data
		public bool ProcessCloudData(byte[] dataB)
		{

			// Success
			Log.d("Loading cloud memento!");

            // Reverses SaveToCloud's chain: base64 decoding, then gunzip, then BinaryFormatter.
            using (MemoryStream encodedStream = new MemoryStream(dataB))

            using (CryptoStream cs = new CryptoStream(encodedStream, new FromBase64Transform(), CryptoStreamMode.Read))
            using (GZipInputStream stream = new GZipInputStream(cs))
			{
                BinaryFormatter bf = new BinaryFormatter();
                // Built from the objects registered right now: types outside this assembly must be
                // Loaded or Registered before cloud data arrives, or a SerializationException
                // escapes this method.
                bf.Binder = new SaveBinder(mementos.Values);
			    BoxedMemento boxed = (BoxedMemento) bf.Deserialize(stream);

                // Not a version we support
                if (boxed.version != SAVE_VERSION)
                {
                    Log.w("Cloud memento version {0} unsupported.", boxed.version);
                    // A wrong version counts as settled, like a failed hash, so local data may be
                    // uploaded.
                    loaded = true;
                    return false;
                }

                // Store for later
                pendingMemento = (Memento)boxed.memento;
            }

            Log.d("Finished processing cloud memento. Waitting for conflict resolution...");

            return true;
		}

		// Couldn't load from the cloud
		public void CloudDataNotFound()
		{
			Log.d("No cloud memento found to load.");
			// With no cloud copy the local state may be uploaded.
			loaded = true;
		}

		// Set metadata
		public void SetMetadata(string key, object value)
		{
			// This is the registered metadata dictionary, so the value is saved locally on the
			// next SaveAll and goes with the next upload.
			memento.metadata[key] = value;
		}

		// Save metadata locally
		private void SaveLocalMetadata()
		{

			// Source of truth for player ID
			if (gameServices.GetPublicInterface().IsSignedIn() && !memento.metadata.ContainsKey(METADATA_PLAYERID))
			{
				// Stamped only once while signed in; from then on CheckPlayerId compares every
				// signed-in account with it.
				memento.metadata[METADATA_PLAYERID] = gameServices.GetPublicInterface().GetPlayerId();
				Log.d("Tainted cloud save with player id {0}", memento.metadata[METADATA_PLAYERID]);
			}

			// Overwritten on every save with the current play time in whole milliseconds.
			memento.metadata[METADATA_PLAYTIME] = (long)metrics.GetPlayTime().TotalMilliseconds;
		}

		// Conflict resolution was resolved to adopt the remote memento
		public void ConflictResolveRemote()
		{

			Log.d("Cloud save conflict resolved by REMOTE.");

			// Clear mementos, we want the remote versions
			memento = pendingMemento;
            // Wipes every PlayerPrefs entry and the objects local storage tracks; nothing is
            // written until the next SaveAll.
            localStorage.DeleteAll();
            // Links local storage to the adopted metadata, so the cloud's player id and play time
            // become local.
            localStorage.Register(KEY_METADATA, memento.metadata, VERSION_METADATA);

			// Update all mementos to use remote memento values
			UpdateMementosWithCloudMemento();

            loaded = true;

        }

		// Conflict resolution was resolved to use the local memento
		public void ConflictResolveLocal()
		{
			Log.d("Cloud save conflict resolved by LOCAL.");
			pendingMemento = null;
			// The next SaveToCloud overwrites the cloud copy with local data.
			loaded = true;
		}

		// Conflict resolution disable cloud save
		public void ConflictResolveDisable()
		{
			Log.d("Cloud save conflict resolved by DISABLE.");
			// SaveToCloud stays local-only while this setting is false; EnableCloudSave does not
			// change it.
			gameSettings.SetBool("_CLOUDSAVE", false);
			pendingMemento = null;
			loaded= false;
		}

        // Update mementos with cloud memento values
		private void UpdateMementosWithCloudMemento()
		{
			Log.d("Updating local 'mementos' with cloud memento...");
			foreach (System.Collections.Generic.KeyValuePair<string, Data> kvp in memento.values)
			{
				// Replaces each tracked object with the cloud one, so objects returned by earlier
				// Load calls are no longer the ones saved; callers must Load again. T is object
				// here, which meets the class, new() constraint.
				Register<object>(kvp.Key, kvp.Value.value, kvp.Value.version);
			}
		}

		// Enable or disable cloud save
		public void EnableCloudSave(bool enable)
		{
			// Blocks uploads until the requested load answers through LoadFromCloud or
			// CloudDataNotFound; with enable false, loaded stays false.
			loaded = false;
			if (enable)
			{
				gameServices.LoadGameStateAsync();
			}
		}

		// Save everything we ever registered
		public void SaveAll()
		{

			foreach (System.Collections.Generic.KeyValuePair<string, MementoRef> pair in mementos)
			{
                MementoRef it = pair.Value;
				if (!it.localOnly)
				{
					memento.values[it.key] = new Data(it.version, it.obj);
				}
				else
				{
					// Removing rather than skipping also drops a value an adopted cloud memento
					// held for a key now registered as local-only.
					memento.values.Remove(it.key);
				}
			}

			// Always we blindly save `playtime` and a player id once signed in to local storage
			SaveLocalMetadata();

			// Serialize
			localStorage.SaveAll();
		}

		// Register an item we want to keep track of
		public void Register<T>(string key, T obj, int version, bool localOnly = false) where T : class, new()
		{
			// Create a new memento ref with this data
			var it = new MementoRef();
			it.key = key;
			it.version = version;
			it.obj = obj;
			it.localOnly = localOnly;
			// A second Register for the same key replaces the earlier ref, so the latest object
			// and version win.
			mementos[key] = it;

			// Register with local storage
			localStorage.Register(key, obj, version, localOnly);
		}

		// Delete a particular key
		public void DeleteKey(string key)
		{
			localStorage.DeleteKey(key);
			memento.values.Remove(key);
			// Removed from all three places, so the key is neither written locally nor carried
			// into the next upload.
			mementos.Remove(key);
		}
	}
}
