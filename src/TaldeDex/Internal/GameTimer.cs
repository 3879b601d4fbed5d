using System;

namespace TaldeDex.Internal {
	[Serializable]
	public class GameTimer : IGameTimer {
		public float priceFactor = 1f;

		public void Rent() { throw new NotImplementedException("[store]"); }

		public void Reset() { throw new NotImplementedException("[store]"); }

		public float RemainingTimePercent() { throw new NotImplementedException("[store]"); }

		public bool IsWaitting() { throw new NotImplementedException("[store]"); }

		public TimeSpan RemainingTime() { throw new NotImplementedException("[store]"); }
	}
}
