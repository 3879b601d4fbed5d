using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The genie between rounds: runs its stages one after another, talks through its dialog and leaves
/// when the close button checks out.
/// </summary>
public abstract class Genie : MonoBehaviour {
	public static Genie currentGenie;

	public Vases vases;
	public UnlockAvatarCloud unlockCloudPrefab;
	protected GenieStage[] stages = new GenieStage[0];
	// The running stage; -1 until the first NextStage.
	protected int currentStage = -1;
	[SerializeField]
	protected GenieDialog genieDialog;
	[SerializeField]
	private Button closeButton;
	// Set once leaving, or when a failed checkout blocks it: the close button does nothing more.
	protected bool exit;

	protected virtual void Start() {
		currentGenie = this;
		GameEventDispatcher.OnVaseOpened += OnVaseOpened;
		GameEventDispatcher.OnAvatarSwapped += OnAvatarSwapped;
		closeButton.onClick.AddListener(OnCloseClicked);
		UpdateCloseButton(false);
	}

	protected virtual void OnDestroy() {
		GameEventDispatcher.OnVaseOpened -= OnVaseOpened;
		GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;
		if (currentGenie == this) {
			currentGenie = null;
		}
	}

	/// <summary>
	/// Ends the running stage and begins the next; a stage that is done at once moves on again.
	/// </summary>
	protected void NextStage() {
		if (currentStage >= 0 && currentStage < stages.Length) {
			stages[currentStage].End();
		}
		++currentStage;
		if (currentStage < stages.Length) {
			stages[currentStage].Begin(this, NextStage);
		}
		UpdateCloseButton(false);
	}

	protected virtual bool IsVisible() {
		return Utils.IsVisible(Camera.main, gameObject);
	}

	public virtual void Exit() {
		exit = true;
		if (currentStage >= 0 && currentStage < stages.Length) {
			stages[currentStage].End();
		}
		Destroy(gameObject);
	}

	protected abstract void CheckoutAndExit();

	protected abstract void OnVaseOpened(Vase vase);

	protected virtual void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut) {
		UpdateCloseButton(false);
	}

	/// <summary>
	/// The tower needs at least one avatar to go on.
	/// </summary>
	public virtual bool IsConfigurationValid() {
		return Singleton<GameManager>.Instance.GetAvatarAmount() > 0;
	}

	protected void UpdateCloseButton(bool hide) {
		closeButton.gameObject.SetActive(!hide && IsConfigurationValid());
	}

	public void ClearDialog() { genieDialog.ClearDialog(); }

	private void OnCloseClicked() {
		if (!exit) {
			CheckoutAndExit();
		}
	}
}
