/*
 * Internal game-services contract; saving game state takes the play time along with the data.
 */
using System;

namespace TaldeDex.Internal {
	public interface IGameServicesInternal {
		IGameServices GetPublicInterface();
		void SaveGameState(TimeSpan playTime, string data);
		void LoadGameStateAsync();
		void DeleteGameState();
		void EventIncrement(string id, int count);
	}
}
