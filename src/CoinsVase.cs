using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The orange jar: opened, it offers unlocked avatars on clouds; each one put on the tower adds the
/// jar's product to its cart, and the coins are taken at checkout.
/// </summary>
public class CoinsVase : Vase {
	[SerializeField]
	private CloudSlot[] cloudSlots = new CloudSlot[0];
	[SerializeField]
	private OrangeVaseAvatarCloud cloudPrefab;

	private ShoppingCart cart;

	protected override void Awake() {
		base.Awake();
		OnClick += Open;
	}

	protected override string GetCurrency() { return "coins"; }

	/// <summary>
	/// Opening is free: the avatars taken are paid at checkout.
	/// </summary>
	public override void Open() {
		openCoroutine = StartCoroutine(OpenVase());
	}

	protected override IEnumerator OpenVase() {
		OnClick -= Open;
		++openings;
		animator.SetTrigger(openHash);
		animator.SetTrigger(stayOpenHash);
		cart = new ShoppingCart();
		List<Avatar> avatars = Singleton<UnlockManager>.Instance.GetAvatars();
		foreach (CloudSlot slot in cloudSlots) {
			OrangeVaseAvatarCloud cloud = Instantiate(cloudPrefab);
			cloud.SetAvatarPrefab(avatars[Random.Range(0, avatars.Count)]);
			cloud.RemoveFromCloudsDelegate = Take;
			cloud.Generate(slot);
		}
		GameEventDispatcher.VaseOpened(this);
		yield break;
	}

	private void Take(OrangeVaseAvatarCloud cloud) {
		cart.AddProduct(GetCurrentSku());
	}

	public override bool CanCheckout() { return cart == null || cart.CanPurchase(); }

	public override void Checkout(ShoppingCart.CheckoutCallback callback) {
		if (cart == null) {
			base.Checkout(callback);
		} else {
			cart.Checkout(callback);
		}
	}
}
