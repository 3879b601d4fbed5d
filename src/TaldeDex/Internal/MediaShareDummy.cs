/*
 * Implements IMediaSharePlatform without sharing anything: each method only passes a format string
 * and its arguments to Log.d, and MailIssue passes the screenshot but not logText.
 */
namespace TaldeDex.Internal {
	internal class MediaShareDummy : IMediaSharePlatform {
		public void MailJSON(string json) { Log.d("TaldeDex.MediaShareDummy::MailJSON({0})", json); }
		public void ShareImage(string fileName) { Log.d("TaldeDex.MediaShareDummy::ShareImage({0})", fileName); }
		public void MailIssue(string logText, string screenshot) { Log.d("TaldeDex.MediaShareDummy::MailIssue({0})", screenshot); }
	}
}
