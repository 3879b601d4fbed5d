/*
 * Works out how many seconds to wait before a notification fires. That is either a fixed delay, or
 * the longest remaining time among a set of store timers minus a lead time.
 */
using System;

using TaldeDex;
using TaldeDex.Internal;

public class TimerNotification
{

	public string title = string.Empty;

	public string notificationText = string.Empty;

	private string[] timerIDs;

	private int earlySeconds;

	private int notificationDelay = -1;

	private IStore store;

	public TimerNotification(string title, string notificationText, string[] timerIDs, int earlySeconds = 0)
	{
		this.title = title;
		this.notificationText = notificationText;
		this.timerIDs = new string[timerIDs.Length];
		this.earlySeconds = earlySeconds;
		Array.Copy(timerIDs, this.timerIDs, timerIDs.Length);
		store = TaldeDex.Services.GetInstance().GetStore();
	}

	public TimerNotification(string title, string notificationText, int notificationDelay)
	{
		this.title = title;
		this.notificationText = notificationText;
		this.notificationDelay = notificationDelay;
		store = TaldeDex.Services.GetInstance().GetStore();
	}

	/// <summary>
	/// A negative notificationDelay (-1 by default) selects timer mode. For example, timers with
	/// 120 and 300 seconds left and earlySeconds 30 give 90 and 270, so the result is 270. Because
	/// max starts at 0, finished timers yield 0.
	/// </summary>
	public int SecondsTillNotification()
	{
		int max = 0;

		if (notificationDelay < 0)
		{
			for (int i = 0; i < timerIDs.Length; ++i)
			{
				GameTimer timer = (GameTimer)store.GetTimer(timerIDs[i]);
				int timerSeconds = (int)timer.RemainingTime().TotalSeconds;
				
				timerSeconds -= earlySeconds;

				if (timerSeconds > max)
				{
					max = timerSeconds;
				}
			}
		}
		else
		{
			max = notificationDelay;
		}
		
		return max;
	}
	
}
