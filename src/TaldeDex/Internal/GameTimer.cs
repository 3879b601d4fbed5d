using System;

namespace TaldeDex.Internal {
	/// <summary>
	/// Waits its cooldown from when it is started (clock: TimeKeeper.Now()); a new timer is not waiting.
	/// Saved with the store's memento.
	/// </summary>
	[Serializable]
	public class GameTimer : IGameTimer {
		public int cooldown;
		public int rentTime;
		public DateTime startTime;
		public DateTime rentEnd;
		public float priceFactor = 1f;

		public void Start() {
			startTime = TimeKeeper.Now();
		}

		/// <summary>
		/// Runs free, without waiting, for its rent time from now.
		/// </summary>
		public void Rent() {
			rentEnd = TimeKeeper.Now().AddSeconds(rentTime);
		}

		/// <summary>
		/// Ends the wait at once.
		/// </summary>
		public void Reset() {
			startTime = new DateTime();
		}

		/// <summary>
		/// The fraction of the cooldown left, from 1 when started to 0 when done.
		/// </summary>
		public float RemainingTimePercent() {
			return cooldown > 0 ? (float)(RemainingTime().TotalSeconds / cooldown) : 0f;
		}

		public bool IsWaitting() {
			DateTime now = TimeKeeper.Now();
			return now < startTime.AddSeconds(cooldown) && now >= rentEnd;
		}

		public TimeSpan RemainingTime() {
			return IsWaitting() ? startTime.AddSeconds(cooldown) - TimeKeeper.Now() : TimeSpan.Zero;
		}
	}
}
