using System.Collections;
using UnityEngine;

/// <summary>
/// The blue jar: opened, it deploys the avatar inventory, whose avatars are paid at checkout; a tap
/// closes it again.
/// </summary>
public class StoreVase : Vase {
	public static StoreVase CurrentVase { get; private set; }

	[SerializeField]
	private AvatarInventory inventoryPrefab;

	private AvatarInventory inventory;

	protected override void Awake() {
		base.Awake();
		OnClick += Open;
	}

	protected override void Start() {
		base.Start();
		CurrentVase = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (CurrentVase == this) {
			CurrentVase = null;
		}
	}

	protected override string GetCurrency() { return "gems"; }

	public override void Open() {
		openCoroutine = StartCoroutine(OpenVase());
	}

	protected override IEnumerator OpenVase() {
		OnClick -= Open;
		OnClick += Close;
		++openings;
		animator.SetTrigger(openHash);
		animator.SetTrigger(stayOpenHash);
		inventory = Instantiate(inventoryPrefab);
		inventory.Deploy();
		GameEventDispatcher.VaseOpened(this);
		yield break;
	}

	public override void Close() {
		OnClick -= Close;
		OnClick += Open;
		base.Close();
		inventory.CleanShoppingCart();
		inventory.Close();
		inventory = null;
	}

	public override bool CloudsVisibles() { return IsOpen(); }

	public override bool CanCheckout() { return inventory == null || inventory.shoppingCart.CanPurchase(); }

	public override void Checkout(ShoppingCart.CheckoutCallback callback) {
		if (inventory == null) {
			base.Checkout(callback);
		} else {
			inventory.CheckoutCart(callback);
		}
	}
}
