/*
 * Contract for events with variable string arguments and named custom dimensions.
 */
namespace TaldeDex.Internal {
	public interface IFirebase {
		void SendEvent(string kind, params string[] dicc);
		void SetCustomDimension(string dimension, string value);
	}
}
