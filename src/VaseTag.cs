using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label under a vase: its price with the currency's icon, or a text, and a timer for a timed jar.
/// </summary>
public class VaseTag : MonoBehaviour {
	[SerializeField]
	private Text priceText;
	[SerializeField]
	private GameObject coinsIcon;
	[SerializeField]
	private GameObject gemsIcon;
	[SerializeField]
	private GameObject timer;
	[SerializeField]
	private Text timerText;
	[SerializeField]
	private GameObject highlight;

	public void SetPrice(int price, string currency) {
		priceText.text = price.ToString();
		coinsIcon.SetActive(currency == "coins");
		gemsIcon.SetActive(currency == "gems");
	}

	public void SetPriceTextOnly(string text) {
		priceText.text = text;
		coinsIcon.SetActive(false);
		gemsIcon.SetActive(false);
	}

	public void Highlight(bool on) { highlight.SetActive(on); }

	public void HideTimer() { timer.SetActive(false); }

	public void SetTimer(string text) {
		timer.SetActive(true);
		timerText.text = text;
	}
}
