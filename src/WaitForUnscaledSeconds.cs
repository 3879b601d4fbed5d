/*
 * Waits in unscaled time, so a change to Time.timeScale does not stretch the wait; the end time is
 * fixed at construction.
 */
using UnityEngine;

public class WaitForUnscaledSeconds : CustomYieldInstruction {
	private readonly float endTime;

	public WaitForUnscaledSeconds(float seconds) {
		endTime = Time.unscaledTime + seconds;
	}

	public override bool keepWaiting {
		get { return Time.unscaledTime < endTime; }
	}
}
