/*
 * Implements INotifications without any scheduling: ScheduleLocalNotification passes only the
 * delay and title to Log.d, the other calls do nothing, and notifications always report as
 * disabled.
 */
namespace TaldeDex.Internal {
	internal class NotificationsDummy : INotifications {
		public void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode) { Log.d("TaldeDex.NotificationsDummy::ScheduleLocalNotification({0}, {1})", secondsFromNow, title); }
		public void CleanScheduledNotifications() { }
		public bool IsNotificationsEnabled() { return false; }
		public void InitNotifications() { }
	}
}
