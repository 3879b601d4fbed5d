using System;

namespace TaldeDex.Internal {
	public class GameDaily {
		public void UpdateConfig(string id) { throw new NotImplementedException("[store]"); }

		public void AddReward(string reward) { throw new NotImplementedException("[store]"); }

		public void CheckAfterUpdate() { throw new NotImplementedException("[store]"); }
	}
}
