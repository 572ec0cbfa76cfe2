using UnityEngine;

/// <summary>
/// silent lets a confirmation, such as a restored purchase, be applied without user feedback.
/// </summary>
public delegate void PurchaseConfirmed( StorePurchase sp, bool silent );
public delegate void PurchaseFailed( string error );
public delegate void RestoreSucceeded();
public delegate void RestoreFailed( string error );

/// <summary>
/// The interface for app stores(except Amazon)
/// </summary>
public interface IStoreSystem {

	/// <summary>
	/// The outcome is reported through purchaseConfirmed or purchaseFailed, not by a return value.
	/// </summary>
	void RequestPurchase( StorePurchase sp );

	void RestorePurchases();
	
	/// <summary>
	/// The callbacks should be assigned before purchases or restores are started.
	/// </summary>
	void Initialize();

	PurchaseConfirmed purchaseConfirmed{get;set;}		//Definition of delegate PurchaseConfirmed

	PurchaseFailed purchaseFailed{get;set;}				//Definition of delegate PurchaseFailed

	RestoreSucceeded restoreSuccess{get;set;}			//Definition of delegate RestoreSucceeded

	RestoreFailed restoreFailed{get;set;}				//Definition of delegate RestoreFailed
}
