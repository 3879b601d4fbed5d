using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager> {
	public ContinueReferences continueReferences = new ContinueReferences();
	public GenieReferences genieReferences = new GenieReferences();
	public BuildReferences buildReferences = new BuildReferences();
	public Tower tower;
	public bool rewardAvailable;
	public bool playStarted;

	// The game starts in the main menu.
	public GameState gameState = new ContinueState();

	public void Pause(ScreenCanvas screen) {
		throw new NotImplementedException("[core]");
	}

	public void ReloadScene() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void ChangeState<T>() where T : GameState, new() {
		GameState previous = gameState;
		gameState = new T();
		GameEventDispatcher.StateChanged(previous, gameState);
	}

	public int GetAvatarAmount() {
		int amount = 0;
		foreach (AvatarSlot slot in tower.avatarSlots.GetComponentsInChildren<AvatarSlot>()) {
			if (slot.Avatar != null) amount++;
		}
		return amount;
	}
}
