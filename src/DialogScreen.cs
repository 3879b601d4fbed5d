using System;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog with a text and up to two buttons. Its answer, Positive or Negative (also on back), goes to
/// the callback once the dialog is removed.
/// </summary>
public class DialogScreen : SimpleScreenCanvas {
	public enum ExitState { Positive, Negative }

	[SerializeField]
	Text text;
	[SerializeField]
	Button positiveBtn;
	[SerializeField]
	Button negativeBtn;

	Action<ExitState> callback;

	public void Setup(string text, Action<ExitState> callback, string positiveKey, string negativeKey, bool showPositive, bool showNegative) {
		this.text.text = text;
		this.callback = callback;
		LocalizationSupport i18n = Services.GetInstance().GetI18NSupport();
		SetButton(positiveBtn, i18n.LocalizeString(positiveKey), showPositive, ExitState.Positive);
		SetButton(negativeBtn, i18n.LocalizeString(negativeKey), showNegative, ExitState.Negative);
	}

	void SetButton(Button button, string label, bool show, ExitState answer) {
		// The label is looked up while the button is still active: the lookup skips inactive objects.
		button.GetComponentInChildren<Text>().text = label;
		button.gameObject.SetActive(show);
		button.onClick.AddListener(() => Answer(answer));
	}

	protected override void OnGoingBack() {
		Answer(ExitState.Negative);
	}

	void Answer(ExitState answer) {
		if (callback == null) {
			return;
		}
		Action<ExitState> answered = callback;
		// Answers once: a second tap during the exit is ignored.
		callback = null;
		RemoveScreen();
		answered(answer);
	}
}
