/*
 * Keyed, versioned storage of class objects; Load and Register take a localOnly flag defaulting to
 * false, and GameMetrics checks GetKeyVersion before Load.
 */
namespace TaldeDex {
	public interface IPersistentStorage {
		bool HasKey(string key);
		int GetKeyVersion(string key);
		T Load<T>(string key, bool localOnly = false) where T : class, new();
		void Register<T>(string key, T obj, int version, bool localOnly = false) where T : class, new();
		int GetSavedABVersion();
		void DeleteAll();
		void GameCenterSaveComplete();
		void SetMetadata(string key, object value);
		void SaveAll();
		void DeleteKey(string key);
	}
}
