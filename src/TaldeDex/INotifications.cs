/*
 * Local notification contract; scheduling takes a delay in seconds and a request code.
 */
namespace TaldeDex {
	public interface INotifications {
		void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode);
		void CleanScheduledNotifications();
		bool IsNotificationsEnabled();
		void InitNotifications();
	}
}
