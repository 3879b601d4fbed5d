/*
 * Receives one remote value addressed by a path and an index, and returns a bool.
 */
namespace TaldeDex.Internal {
	public interface IRemoteConfigReceiver {
		bool UpdateParamFromRemote(string[] path, int idx, object value);
	}
}
