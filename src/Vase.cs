using System;
using System.Collections;
using TaldeDex;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A vase in one of the genie's slots. A tap raises OnClick, whose handlers the subclass attaches;
/// the tag shows the price of the current product.
/// </summary>
public class Vase : MonoBehaviour, IPointerDownHandler {
	protected static int openHash = Animator.StringToHash("Open");
	protected static int stayOpenHash = Animator.StringToHash("StayOpen");
	private static int closeHash = Animator.StringToHash("Close");

	[SerializeField]
	protected Animator animator;
	protected Coroutine openCoroutine;
	protected int openings;
	protected event Action OnClick;
	protected bool canClickOnOverlay;
	[SerializeField]
	protected VaseTag vaseTag;
	[SerializeField]
	protected string[] skus = new string[0];
	protected Genie genie;
	[SerializeField]
	protected bool showVaseTag;
	// For a vase that has no tap handler of its own (the ghost vase): a tap opens it.
	[SerializeField]
	private bool openOnTap;

	bool locked;

	protected virtual void Awake() {
		if (openOnTap) {
			OnClick += Open;
		}
	}

	protected virtual void Start() {
		genie = GetComponentInParent<Genie>();
		ShowVaseTag(showVaseTag);
		UpdatePrice();
	}

	protected virtual void OnDestroy() { }

	public void OnPointerDown(PointerEventData eventData) {
		if (!locked && OnClick != null) {
			OnClick();
		}
	}

	/// <summary>
	/// Pays the current product when it has a price, sending the player to the store when short,
	/// then opens. A timed jar waits again from its opening.
	/// </summary>
	public virtual void Open() {
		ProductListing listing = Services.GetInstance().GetStore().GetProductListing(GetCurrentSku());
		if (listing.price > 0) {
			StoreScreen.GoToStoreScreen(listing, PayAndOpen);
		} else {
			OpenPaid();
		}
	}

	private void PayAndOpen(bool canPay) {
		IStore store = Services.GetInstance().GetStore();
		if (!canPay || !store.CanPurchase(GetCurrentSku())) {
			return;
		}
		store.StartPurchase(GetCurrentSku());
		OpenPaid();
	}

	private void OpenPaid() {
		RewardVase rewardVase = this as RewardVase;
		if (rewardVase != null) {
			rewardVase.rewardTimer.Start();
			Services.GetInstance().GetPersistentStorage().SaveAll();
		}
		openCoroutine = StartCoroutine(OpenVase());
	}

	public virtual void Close() {
		openings = 0;
		animator.SetTrigger(closeHash);
	}

	public virtual bool IsOpen() { return openings > 0; }

	protected virtual string GetCurrency() {
		return Services.GetInstance().GetStore().GetProductListing(GetCurrentSku()).currency;
	}

	protected virtual IEnumerator OpenVase() {
		++openings;
		animator.SetTrigger(openHash);
		animator.SetTrigger(stayOpenHash);
		GameEventDispatcher.VaseOpened(this);
		yield break;
	}

	public virtual bool CloudsVisibles() { return false; }

	public virtual bool CanCheckout() { return true; }

	public virtual void Checkout(ShoppingCart.CheckoutCallback callback) {
		if (callback != null) {
			callback(new MultiHashSet<string>(), new MultiHashSet<string>());
		}
	}

	public virtual string GetCurrentSku() { return skus.Length > 0 ? skus[0] : null; }

	protected void ShowVaseTag(bool show) {
		showVaseTag = show;
		if (vaseTag != null) {
			vaseTag.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Shows or hides the tag for a while; a vase whose tag is off keeps it hidden.
	/// </summary>
	public void SetPriceActive(bool active) {
		if (vaseTag != null) {
			vaseTag.gameObject.SetActive(active && showVaseTag);
		}
	}

	public void UpdatePrice() {
		string sku = GetCurrentSku();
		if (vaseTag == null || sku == null) {
			return;
		}
		ProductListing listing = Services.GetInstance().GetStore().GetProductListing(sku);
		vaseTag.SetPrice(Mathf.RoundToInt((float)listing.price), GetCurrency());
	}

	public void LockVase(bool locked) { this.locked = locked; }
}
