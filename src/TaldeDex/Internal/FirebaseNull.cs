/*
 * IFirebase whose events and custom dimensions are accepted and dropped.
 */
namespace TaldeDex.Internal {
	internal class FirebaseNull : IFirebase {
		public void SendEvent(string kind, params string[] dicc) { }
		public void SetCustomDimension(string dimension, string value) { }
	}
}
