/*
 * Passes local-notification calls by name to one Java object that InitNotifications creates.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	public class NotificationsAndroid : INotifications {

		AndroidJavaObject javaObj;

		public NotificationsAndroid() {
			InitNotifications();
		}

		public void ScheduleLocalNotification(int secondsFromNow, string title, string text, int requestCode) {
			javaObj.Call("ScheduleLocalNotification", secondsFromNow, title, text, requestCode);
		}

		public void CleanScheduledNotifications() {
			javaObj.Call("CleanScheduledNotifications");
		}
		public bool IsNotificationsEnabled() {
			return javaObj.Call<bool>("IsNotificationsEnabled");
		}
		/// <summary>
		/// Called by the constructor, so the other methods can rely on javaObj; calling it again
		/// replaces the Java object with a new one.
		/// </summary>
		public void InitNotifications() {
			javaObj = new AndroidJavaObject("com.fentaragames.unity.FentaRaNotifications");
		}
	}
}
