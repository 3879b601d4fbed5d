using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating "+N" with its currency's icon; it goes back to the pool after lifeTime seconds.
/// </summary>
public class CurrencyLabel : MonoBehaviour {
	[SerializeField]
	Text text;
	[SerializeField]
	GameObject coinsIcon;
	[SerializeField]
	GameObject gemsIcon;
	[SerializeField]
	float lifeTime = 1f;

	public void SetUp(string currencyType, int quantity) {
		text.text = "+" + quantity;
		coinsIcon.SetActive(currencyType == "coins");
		gemsIcon.SetActive(currencyType == "gems");
		StartCoroutine(Leave());
	}

	IEnumerator Leave() {
		yield return new WaitForSeconds(lifeTime);
		Pool.Destroy(gameObject);
	}
}
