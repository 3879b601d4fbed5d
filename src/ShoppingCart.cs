/*
 * Collects store SKUs for a purchase and keeps running gem and coin totals in step with the cart.
 * AddProduct and RemoveProduct adjust the totals from each product listing and mirror them into
 * the GeneralUI currency widgets when interactiveCurrency is set, otherwise zeroing them.
 * CanPurchase checks the store's balances, optionally as if one SKU were added and one taken out.
 * Checkout starts a purchase for each SKU that passes, reports the split through a callback and
 * empties the cart, while Clean empties it without buying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;

public class ShoppingCart {
	
	public delegate void CheckoutCallback( MultiHashSet<string> successSkus,MultiHashSet<string> failedSkus );
	
	private IStore                      store;
	
	private CheckoutCallback            checkoutCallback;
	
	private MultiHashSet<string>        skuCart;
	/// <summary>
	/// Reused for every checkout and cleared right after the callback returns, so a callback must
	/// copy them to keep them.
	/// </summary>
	private MultiHashSet<string>        success;
	private MultiHashSet<string>        failed;

	public static bool interactiveCurrency = false;
	
	/// <summary>
	/// Running totals kept by UpdatePrice and zeroed by Checkout and Clean.
	/// </summary>
	public int                          gemsPrice			{	get;	private set;	}
	public int                          coinsPrice			{	get;	private set;	}
	
	
	public ShoppingCart() {
		store           = Services.GetInstance().GetStore();
		coinsPrice      = 0;
		gemsPrice       = 0;
		checkoutCallback    = null;
		skuCart         = new MultiHashSet<string>();
		success         = new MultiHashSet<string>();
		failed          = new MultiHashSet<string>();
	}
	
	public void AddProduct( string sku ) {
		skuCart.Add( sku ); 
		UpdatePrice( store.GetProductListing( sku ), add: true );
	}

	public void RemoveProduct( string sku ) {
		if ( ! skuCart.Contains( sku ) ) {
			return;
		}
		skuCart.Remove( sku );
		UpdatePrice( store.GetProductListing( sku ), add:false );
	}
	public bool HasProduct( string sku ) {
		return skuCart.Contains( sku );
	}

	private void UpdatePrice( ProductListing product, bool add ) {
		if ( product.currency == "gems" ) {
			// The cast truncates: a price of 9.6 adds 9 here, whereas GetGems rounds it to 10.
			gemsPrice  += (int)product.price * ( add ? 1 : -1 );
			if( interactiveCurrency ){
				Singleton<GeneralUI>.Instance.gemsUI.cartValue  = gemsPrice;
			}else{
				Singleton<GeneralUI>.Instance.gemsUI.cartValue  = 0;
			}
		}
		if ( product.currency == "coins" ) {
			coinsPrice += (int)product.price * ( add ? 1 : -1 );
			if( interactiveCurrency ){
				Singleton<GeneralUI>.Instance.coinsUI.cartValue = coinsPrice;
			}else{
				Singleton<GeneralUI>.Instance.coinsUI.cartValue = 0;
			}
		}
	}
	
	/**
	 * Simulate the purchase by adding a product and removing others.
	 */
	public bool CanPurchase( string addSku = null, string restSku = null ) {
		bool canPurchase    = true;
		int gemsDelta       = 0;
		int coinsDelta      = 0;
		// Cart entries equal to restSku are skipped, as if removed.
		foreach ( string sku in skuCart ) {
			if ( sku != restSku ) {
				canPurchase &= store.CanPurchase( sku );
			}
		}
		if ( addSku != null ) {
			ProductListing product  = store.GetProductListing( addSku );
			canPurchase            &= store.CanPurchase( addSku );
			if ( product.currency == "gems" ) {
				gemsDelta  += Mathf.RoundToInt( (float) product.price );
			}
			if ( product.currency == "coins" ) {
				coinsDelta += Mathf.RoundToInt( (float) product.price );
			}
		}
		if ( restSku != null ) {
			ProductListing product  = store.GetProductListing( restSku );
			if ( product.currency == "gems" ) {
				gemsDelta  -= Mathf.RoundToInt( (float) product.price );
			}
			if ( product.currency == "coins" ) {
				coinsDelta -= Mathf.RoundToInt( (float) product.price );
			}
		}
		// Example: with gemsPrice 30, adding a 20-gem SKU and removing a 10-gem one needs at least
		// 40 gems.
		return canPurchase && store.GetVCCount( "gems" ) >= ( gemsPrice + gemsDelta ) && store.GetVCCount( "coins" ) >= ( coinsPrice + coinsDelta );
	}

	public int GetCurrency( string currency ) {
		if ( currency == "gems" ) {
			return GetGems();
		}
		if ( currency == "coins" ) {
			return GetCoins();
		}
		// Any currency other than gems or coins yields 0.
		return 0;
	}

	public int GetGems() {
		int gems = 0;
		foreach ( string sku in skuCart ) {
			ProductListing product  = store.GetProductListing( sku );
			if ( product.currency == "gems" ) {
				gems +=  Mathf.RoundToInt( (float) product.price );
			}
		}
		return gems;
	}

	public int GetCoins() {
		int coins = 0;
		foreach ( string sku in skuCart ) {
			ProductListing product  = store.GetProductListing( sku );
			if ( product.currency == "coins" ) {
				coins +=  Mathf.RoundToInt( (float) product.price );
			}
		}
		return coins;
	}

	/// <summary>
	/// Sums in double and truncates only at the end: two 9.6 prices give 19.
	/// </summary>
	public int GetCartPrice( string currency, string addSku = null, string restSku = null ) {
		double price = 0.0;
		foreach ( string sku in skuCart ) {
			if ( sku != restSku ) {
				ProductListing product  = store.GetProductListing( sku );
				if ( product.currency == currency ) {
					price   += product.price;
				}
			}
		}
		if ( addSku != null ) {
			if ( store.GetProductListing( addSku ).currency == currency ) {
				price   += store.GetProductListing( addSku ).price;
			}
		}
		return (int) price;
	}

	public List<string> GetProducts() {
		List<string> products = new List<string>();
		foreach ( string sku in skuCart ) {		
			products.Add( sku );
		}
		return products;
	}

	public void Checkout( CheckoutCallback callback ) {
		// An unaffordable cart returns without calling the callback.
		if ( ! CanPurchase() ) {
			return;
		}
		
		// Temporal stock is persisted before any purchase starts; Clean clears it instead.
		Singleton<UnlockManager>.Instance.PersistTemporalStock();

		// An empty cart reports empty sets at once; with no callback it falls through to
		// EndCheckout.
		if ( skuCart.Count == 0 && callback != null ) {
			callback( success, failed );
			return;
		}
		
		checkoutCallback = callback;
		foreach( string sku in skuCart ) {
			if( store.CanPurchase( sku ) ) {
				success.Add( sku );
				store.StartPurchase( sku );
			} else { 
				failed.Add( sku );
			}
		}
		
		// The cart and totals are cleared only after every SKU has been sorted into success or
		// failed.
		skuCart.Clear();
		gemsPrice   = 0;
		coinsPrice  = 0;
		
		EndCheckout();
	}
	
	private void EndCheckout() {
		Singleton<GeneralUI>.Instance.gemsUI.cartValue = 0;
		Singleton<GeneralUI>.Instance.coinsUI.cartValue = 0;

		if ( checkoutCallback != null ) {
			checkoutCallback( success, failed );
		}
		failed.Clear();
		success.Clear();	
	}

	public void Clean() {
		skuCart.Clear();
		gemsPrice        = 0;
		coinsPrice       = 0;

		Singleton<GeneralUI>.Instance.gemsUI.cartValue  = gemsPrice;
		Singleton<GeneralUI>.Instance.coinsUI.cartValue = coinsPrice;

		Singleton<UnlockManager>.Instance.ClearTemporalStock();
	}
}
