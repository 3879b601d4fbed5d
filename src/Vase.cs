using System;
using System.Collections;
using UnityEngine;

public class Vase : MonoBehaviour {
	protected static int openHash = Animator.StringToHash("Open");
	protected static int stayOpenHash = Animator.StringToHash("StayOpen");

	[SerializeField]
	protected Animator animator;
	protected Coroutine openCoroutine;
	protected int openings;
	protected event Action OnClick;
	protected bool canClickOnOverlay;
	[SerializeField]
	protected VaseTag vaseTag;
	[SerializeField]
	protected string[] skus;
	protected Genie genie;
	[SerializeField]
	protected bool showVaseTag;

	bool locked;

	protected virtual void Awake() { }

	protected virtual void Start() { }

	protected virtual void OnDestroy() { }

	public virtual void Open() { throw new NotImplementedException("[vases]"); }

	public virtual void Close() { throw new NotImplementedException("[vases]"); }

	public virtual bool IsOpen() { throw new NotImplementedException("[vases]"); }

	protected virtual string GetCurrency() { throw new NotImplementedException("[vases]"); }

	protected virtual IEnumerator OpenVase() { throw new NotImplementedException("[vases]"); }

	public virtual bool CloudsVisibles() { throw new NotImplementedException("[vases]"); }

	public virtual bool CanCheckout() { throw new NotImplementedException("[vases]"); }

	public virtual void Checkout(ShoppingCart.CheckoutCallback callback) { throw new NotImplementedException("[vases]"); }

	public virtual string GetCurrentSku() { throw new NotImplementedException("[vases]"); }

	protected void ShowVaseTag(bool show) { throw new NotImplementedException("[vases]"); }

	public void UpdatePrice() { throw new NotImplementedException("[vases]"); }

	public void LockVase(bool locked) { this.locked = locked; }
}
