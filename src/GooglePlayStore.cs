/*
 * Wraps the billing plug-in. Initialize hooks its four events, requests go out by product id, and
 * each result is passed to whichever callback the caller has set, so Initialize must run before
 * any purchase.
 */
using UnityEngine;

/// <summary>
/// The Google Play store through the billing plug-in; products bought again during a restore are confirmed silently.
/// </summary>
public class GooglePlayStore : IStoreSystem {

	/// <summary>
	/// Product ids in StorePurchase order.
	/// </summary>
	static readonly string[] productIds = { "gold_1", "gold_2", "gold_3", "gold_4", "gold_5", "gold_6", "gold_doubler" };
	/// <summary>
	/// True from RestorePurchases until the restore succeeds or fails, and passed to
	/// purchaseConfirmed with each purchase.
	/// </summary>
	bool restoring;
	
	public PurchaseConfirmed purchaseConfirmed { get; set; }
	public PurchaseFailed purchaseFailed { get; set; }
	public RestoreSucceeded restoreSuccess { get; set; }
	public RestoreFailed restoreFailed { get; set; }
	
	public void Initialize() {
		BillingPlugin.purchaseSucceeded += PurchaseSucceeded;
		BillingPlugin.purchaseFailed += PurchaseError;
		BillingPlugin.restoreSucceeded += RestoreDone;
		BillingPlugin.restoreFailed += RestoreError;
		BillingPlugin.Init();
	}
	
	public void RequestPurchase(StorePurchase sp) {
		BillingPlugin.Purchase(productIds[(int)sp]);
	}
	
	public void RestorePurchases() {
		restoring = true;
		BillingPlugin.Restore();
	}
	
	void PurchaseSucceeded(string productId) {
		// The product id's index in productIds becomes the StorePurchase, so "gold_doubler" at
		// index 6 maps to value 6.
		StorePurchase sp = (StorePurchase)System.Array.IndexOf(productIds, productId);
		if(sp != StorePurchase.INVALID && purchaseConfirmed != null) {
			purchaseConfirmed(sp, restoring);
		}
	}
	
	void PurchaseError(string error) {
		if(purchaseFailed != null) {
			purchaseFailed(error);
		}
	}
	
	void RestoreDone() {
		restoring = false;
		if(restoreSuccess != null) {
			restoreSuccess();
		}
	}
	
	void RestoreError(string error) {
		restoring = false;
		if(restoreFailed != null) {
			restoreFailed(error);
		}
	}
}
