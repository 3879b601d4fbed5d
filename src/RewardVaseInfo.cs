/*
 * Setup fills all four labels before showing the object, so it can be called while hidden; TurnOff
 * only hides it.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label beside a highlighted reward jar: its name and what it gives.
/// </summary>
public class RewardVaseInfo : MonoBehaviour {
	private const string JAR_SKU_FORMAT = "reward.jar{0}";
	private const string AVATARS_FORMAT = "x{0}";

	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text coinsText;
	[SerializeField]
	private Text gemsText;
	[SerializeField]
	private Text avatarsText;

	public void Setup(int jarLevel, int coins, int gems, int avatars) {
		// The name is a localization key built from the level, e.g. level 3 gives reward.jar3,
		// which is then translated.
		nameText.text = Services.GetInstance().GetI18NSupport().LocalizeString(string.Format(JAR_SKU_FORMAT, jarLevel));
		coinsText.text = coins.ToString();
		gemsText.text = gems.ToString();
		avatarsText.text = string.Format(AVATARS_FORMAT, avatars);
		gameObject.SetActive(true);
	}

	public void TurnOff() { gameObject.SetActive(false); }
}
