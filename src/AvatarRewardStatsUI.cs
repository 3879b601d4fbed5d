using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel beside a reward avatar's cloud: its name, rarity in the rarity's colour, height and stock.
/// </summary>
public class AvatarRewardStatsUI : MonoBehaviour {
	private const string STOCK_FORMAT = "x{0}";

	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text rarityText;
	[SerializeField]
	private Text heightText;
	[SerializeField]
	private Text stockText;

	public void Setup(AvatarSettings settings, RewardAvatarCloud cloud, Color color) {
		transform.position = cloud.transform.position;
		nameText.text = settings.avatarPrefab.GetAvatarName();
		rarityText.text = settings.rarity.ToString();
		rarityText.color = color;
		heightText.text = settings.height.ToString();
		stockText.text = string.Format(STOCK_FORMAT, settings.stock);
	}

	public void Exit() { Pool.Destroy(gameObject); }
}
