/*
 * Contract to log in, init with a container id, read strings and push typed variables.
 */
namespace TaldeDex.Internal {
	public interface IGoogleTagManager {
		void Login();
		void Init(string containerId);
		string GetString(string key);
		void PushVariable(string key, string value);
		void PushVariable(string key, int value);
		void PushVariable(string key, float value);
	}
}
