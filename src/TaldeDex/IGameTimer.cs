/*
 * Timer contract: IsWaitting, RemainingTime as a TimeSpan, and Start.
 */
using System;

namespace TaldeDex {
	public interface IGameTimer {
		bool IsWaitting();
		TimeSpan RemainingTime();
		void Start();
	}
}
