using System.Collections.Generic;

namespace TaldeDex.Internal {
	/// <summary>
	/// A daily reward's list of rewards, as the store settings give it.
	/// </summary>
	public class GameDaily {
		string id;
		List<string> rewards = new List<string>();

		public void UpdateConfig(string id) {
			this.id = id;
			rewards.Clear();
		}

		public void AddReward(string reward) {
			rewards.Add(reward);
		}

		public void CheckAfterUpdate() {
			Log.d("Daily {0} has {1} rewards", id, rewards.Count);
		}
	}
}
