/*
 * Contract for mailing JSON or an issue report, and sharing an image file.
 */
namespace TaldeDex {
	public interface IMediaSharePlatform {
		void MailJSON(string json);
		void ShareImage(string fileName);
		void MailIssue(string logText, string screenshot);
	}
}
