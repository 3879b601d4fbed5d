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

	[SerializeField]
	GameplayScreen mainScreen;

	private ScreenCanvas pauseScreen;
	private bool paused;

	// The main scene starts on its main screen, also when it is loaded again; a scene without one starts on none.
	private void Start() {
		if (mainScreen != null) ScreenCanvas.AddScreen(mainScreen);
	}

	/// <summary>
	/// Stops game time and shows the screen; time runs again once that screen has been removed.
	/// </summary>
	public void Pause(ScreenCanvas screen) {
		Time.timeScale = 0;
		pauseScreen = ScreenCanvas.AddScreen(screen);
		paused = true;
		GameEventDispatcher.GamePaused();
	}

	private void Update() {
		// A removed screen is destroyed and then equals null.
		if (paused && pauseScreen == null) {
			paused = false;
			Time.timeScale = 1;
			GameEventDispatcher.GameUnpaused();
		}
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
