/*
 * Each ShowDialog or ClearDialog first cancels any pending delayed show, so only the latest
 * request can appear, and a delay of zero or less shows the text at once. CurrentText is empty
 * while the bubble is hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The genie's speech bubble: one text at a time, shown after a delay of game time.
/// </summary>
public class GenieDialog : MonoBehaviour {
	[SerializeField]
	private GameObject bubble;
	[SerializeField]
	private Text label;

	private Coroutine showing;

	public string CurrentText { get { return bubble.activeSelf ? label.text : string.Empty; } }

	public void ShowDialog(string text, float delay) {
		StopShowing();
		if (delay <= 0f) {
			SetText(text);
		} else {
			showing = StartCoroutine(ShowAfter(text, delay));
		}
	}

	public void ClearDialog() {
		StopShowing();
		label.text = string.Empty;
		bubble.SetActive(false);
	}

	private IEnumerator ShowAfter(string text, float delay) {
		// WaitForSeconds counts scaled time, so at time scale zero the text waits until time
		// resumes.
		yield return new WaitForSeconds(delay);
		showing = null;
		SetText(text);
	}

	private void SetText(string text) {
		label.text = text;
		bubble.SetActive(true);
	}

	private void StopShowing() {
		if (showing != null) {
			StopCoroutine(showing);
			showing = null;
		}
	}
}
