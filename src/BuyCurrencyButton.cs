using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A store button for one pack, named as in StoreParams: shows its price and buys it when clicked.
/// </summary>
[RequireComponent(typeof(Button))]
public class BuyCurrencyButton : MonoBehaviour {
	[SerializeField]
	string product;
	[SerializeField]
	Text priceText;

	string sku;

	public void Initialize() {
		sku = StoreParams.GetSKU(product);
		priceText.text = Services.GetInstance().GetStore().GetProductListing(sku).displayPrice;
		GetComponent<Button>().onClick.AddListener(Buy);
	}

	void Buy() {
		Services.GetInstance().GetStore().StartPurchase(sku);
	}
}
