using System;
using UnityEngine;

public abstract class Genie : MonoBehaviour {
	public static Genie currentGenie;

	public Vases vases;
	protected GenieStage[] stages;
	protected int currentStage;
	[SerializeField]
	protected GenieDialog genieDialog;
	protected bool exit;

	protected virtual void Start() {
		currentGenie = this;
		GameEventDispatcher.OnVaseOpened += OnVaseOpened;
		GameEventDispatcher.OnAvatarSwapped += OnAvatarSwapped;
	}

	protected virtual void OnDestroy() {
		GameEventDispatcher.OnVaseOpened -= OnVaseOpened;
		GameEventDispatcher.OnAvatarSwapped -= OnAvatarSwapped;
		if (currentGenie == this) {
			currentGenie = null;
		}
	}

	protected void NextStage() { throw new NotImplementedException("[vases]"); }

	protected virtual bool IsVisible() { throw new NotImplementedException("[vases]"); }

	public virtual void Exit() { throw new NotImplementedException("[vases]"); }

	protected abstract void CheckoutAndExit();

	protected abstract void OnVaseOpened(Vase vase);

	protected virtual void OnAvatarSwapped(Avatar avatarIn, Avatar avatarOut) { }

	public virtual bool IsConfigurationValid() { throw new NotImplementedException("[vases]"); }

	protected void UpdateCloseButton(bool b) { throw new NotImplementedException("[vases]"); }

	public void ClearDialog() { genieDialog.ClearDialog(); }
}
