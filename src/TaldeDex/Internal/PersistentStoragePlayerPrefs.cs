/*
 * Stores each registered object in Unity PlayerPrefs as XML, gzip-compressed and base64-encoded,
 * under its key. A packed version goes under key + "_v" and an HMAC-SHA256 of the stored text
 * under key + "_i". Load and HasKey accept an entry only when its save version equals SAVE_VERSION
 * and the hash matches; otherwise Load returns a new T. Objects are tracked through Register and
 * all written at once by SaveAll, which then flushes PlayerPrefs. The constructor loads and
 * rewrites the AB_Version entry so that it always exists.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

namespace TaldeDex.Internal
{

	[Serializable]
	public class AB_Version
	{
		// AB testing
		public const string AB_KEY = "AB_TESTING_VERSION";
		public const float AB_LAST_PROB = 0.75f;

		// version information
		public int version;

		public AB_Version() { }

	}

	// Persistent data storage
	public class PersistentStoragePlayerPrefs : IPersistentStorage
	{

		// A reference to an object that should be stored
		public class MementoRef
		{

			public string key;
			public int version;
			public object obj;
		};

		// KEY used in save data validation
		private const string KEY = "<LOCAL_SAVE_SIGNING_KEY>";

        // Current save version
        private const int SAVE_VERSION = 1;

		public System.Collections.Generic.Dictionary<string, MementoRef> mementos = new System.Collections.Generic.Dictionary<string, MementoRef>();

		public PersistentStoragePlayerPrefs()
		{
			// always save ab testing version (doing this to prevent clients that don't load EVERY time from not save their )
			RegisterABKeyAndSave();
		}

		// Write and read user version
		private int MakeFullVersion(int v)
		{
            // The caller's version goes in the low 16 bits and SAVE_VERSION in the high 16: v = 3
            // gives 65539, which reads back as user version 3 and save version 1. A user version
            // above 0xFFFF loses its high bits, so 70000 reads back as 4464.
            return (v & 0xFFFF) | (SAVE_VERSION << 16);
		}

		private int GetUserVersion(int v)
		{
            return v & 0xFFFF;
		}

		private int GetSaveVersion(int v)
		{
			// A key never written reads as 0 here, which differs from SAVE_VERSION, so the entry
			// counts as absent.
			return (v >> 16) & 0xFFFF;
		}

		// Write the AB test key
		public void RegisterABKeyAndSave()
		{
			// NOTE: always write AB test key to local storage in-case the active version does not write and the user
			// uninstalls and then reinstalls, but doesn't start up the game first to load the data from cloud
			AB_Version data = Load<AB_Version>(AB_Version.AB_KEY);
			// Load returns the stored entry or a new AB_Version with version 0, and either one is
			// registered under user version 1.
			Register<AB_Version>(AB_Version.AB_KEY, data, 1);

			// Writes every registered object, not only the AB entry.
			SaveAll();
		}

		// Grab the ab saved version
		public int GetSavedABVersion()
		{
			AB_Version data = Load<AB_Version>(AB_Version.AB_KEY);
			// Returns 0 when no valid entry exists, because Load then falls back to a new
			// AB_Version.
			return data.version;
		}

		// Serialize to player prefs
		private void Save<T>(string key, T obj, int version, bool localOnly = false) where T : class, new()
		{

			// Serializeand compress (this isn't so much for obfuscation as well as compression to save file size)
			string buff = string.Empty;
			string hash = string.Empty;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(KEY)))
			using (MemoryStream s = new MemoryStream()) 
			using (ToBase64Transform b64 = new ToBase64Transform())
			using (CryptoStream cs = new CryptoStream(s, b64, CryptoStreamMode.Write))
			using (GZipOutputStream stream = new GZipOutputStream(cs))
			{
				// Serialize
				XmlSerializer os = new XmlSerializer(obj.GetType());
				os.Serialize(stream, obj);
                // Closing flushes the gzip trailer and the last base64 block into s before
                // ToArray.
                stream.Close();

                byte[] dataB = s.ToArray();
                buff = Encoding.ASCII.GetString(dataB);
                // Covers the ASCII bytes of the stored base64 text, the same bytes Load and HasKey
                // rebuild from the string.
                hash = Convert.ToBase64String(hmac.ComputeHash(dataB));
            }

			PlayerPrefs.SetString(key, buff);
			PlayerPrefs.SetInt(key + "_v", MakeFullVersion(version));
			PlayerPrefs.SetString(key + "_i", hash);
		}

		// Key exists?
		public bool HasKey(string key)
		{
			if (PlayerPrefs.HasKey(key))
			{
				int save_version = GetSaveVersion(PlayerPrefs.GetInt(key + "_v"));
				// Entries of another save layout count as missing before any hashing is done.
				if(save_version != SAVE_VERSION) return false;

				byte[] data = Encoding.ASCII.GetBytes(PlayerPrefs.GetString(key));
				return CheckData(data, key);
			}
			return false;
		}

		// Returns the version number of a particular key
		public int GetKeyVersion(string key)
		{
			return GetUserVersion(PlayerPrefs.GetInt(key + "_v"));
		}

		// Load form PlayerPrefs
		public T Load<T>(string key, bool localOnly = false) where T : class, new()
		{

			int save_version = GetSaveVersion(PlayerPrefs.GetInt(key + "_v"));
			if(save_version != SAVE_VERSION) return new T();

			// Read data
			byte[] data = Encoding.ASCII.GetBytes(PlayerPrefs.GetString(key));
			// A failed check returns a new T that is not registered.
			if (CheckData(data, key) == false) return new T();

			// Unzip and parse
			using (MemoryStream s = new MemoryStream(data))
			using (CryptoStream cs = new CryptoStream(s, new FromBase64Transform(), CryptoStreamMode.Read))
			using (GZipInputStream stream = new GZipInputStream(cs))
			using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				XmlSerializer ser = new XmlSerializer(typeof(T));
				T obj = (T)ser.Deserialize(reader);

				// Always register copy
				Register<T>(key, obj, GetKeyVersion(key), localOnly);

				return obj;
			}
		}

		// Delete all data
		public void DeleteAll()
		{
			// Deletes every PlayerPrefs key of the game, including keys other code writes
			// directly.
			PlayerPrefs.DeleteAll();
			mementos = new System.Collections.Generic.Dictionary<string, MementoRef>();
		}

		// Verify data validity
		private bool CheckData(byte[] data, string key)
		{
			// Generate hash
			string hash = string.Empty;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(KEY)))
			{
				hash = Convert.ToBase64String(hmac.ComputeHash(data));
			}

			// Safe to load?
			bool valid = hash.Equals(PlayerPrefs.GetString(key + "_i"));

			return valid;

		}

		public void SetMetadata(string key, object value)
        {
        }

        // Flush serialized data back to disk
        public void SaveAll()
		{

			// Serialize all tracked objects to PlayerPrefs
			foreach (System.Collections.Generic.KeyValuePair<string, MementoRef> pair in mementos)
			{
                MementoRef it = pair.Value;
				// localOnly is not tracked here, so every registered object is written.
				Save(it.key, it.obj, it.version);
			}

			PlayerPrefs.Save();
		}

		// Register an item we want to keep track of
		public void Register<T>(string key, T obj, int version, bool localOnly = false) where T : class, new()
		{
			var it = new MementoRef();
			it.key = key;
			it.version = version;
			it.obj = obj;
			// Replaces any earlier ref for the key; the localOnly argument is not stored.
			mementos[key] = it;
		}

		// Delete a particular key
		public void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			mementos.Remove(key);
		}

		public void GameCenterSaveComplete()
		{
		}

    }
}
