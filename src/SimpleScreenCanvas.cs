using UnityEngine;

/// <summary>
/// A screen that says which parts of the general UI show while it is on top, and goes on back.
/// </summary>
public class SimpleScreenCanvas : ScreenCanvas {
	public RequiredButtons requiredButtons = new RequiredButtons();

	protected override void OnEnter(Vector2 transitionDir) {
		base.OnEnter(transitionDir);
		UpdateGeneralUI();
	}

	protected override void OnShow() {
		base.OnShow();
		UpdateGeneralUI();
	}

	protected override void OnGoingBack() {
		RemoveScreen();
	}

	protected void UpdateGeneralUI() {
		GeneralUI.Instance.ShowRequiredButtons(requiredButtons);
	}
}
