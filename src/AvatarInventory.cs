using System;
using UnityEngine;

public class AvatarInventory : MonoBehaviour {
	public ShoppingCart shoppingCart;

	public void Close() {
		throw new NotImplementedException("[fusion]");
	}

	public void Deploy() {
		throw new NotImplementedException("[fusion]");
	}

	public void CleanShoppingCart() {
		shoppingCart.Clean();
	}

	public void CheckoutCart(ShoppingCart.CheckoutCallback callback) {
		shoppingCart.Checkout(callback);
	}

	public void FadeOut() {
		throw new NotImplementedException("[fusion]");
	}

	public void UpdateCloudsTags() {
		throw new NotImplementedException("[fusion]");
	}
}
