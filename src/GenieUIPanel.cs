using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The genie's panel of the UI, with its tip text. The last one woken is the current one.
/// </summary>
public class GenieUIPanel : MonoBehaviour {
	const string WELCOME_TIP = "GENIE_WELCOME_TIP";

	public static GenieUIPanel CurrentPanel { get; private set; }

	[SerializeField]
	Text tipText;

	void Awake() {
		CurrentPanel = this;
	}

	void OnDestroy() {
		if (CurrentPanel == this) {
			CurrentPanel = null;
		}
	}

	public void ShowWelcomeTip() {
		tipText.text = Services.GetInstance().GetI18NSupport().LocalizeString(WELCOME_TIP);
		tipText.gameObject.SetActive(true);
	}
}
