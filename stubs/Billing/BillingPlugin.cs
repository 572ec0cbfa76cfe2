// Stand-in for the app-store billing plug-in: no store here, so every purchase and restore fails (unpaid) unless a test confirms them.
using System;
using UnityEngine;

public static class BillingPlugin
{
	public static event Action<string> purchaseSucceeded;
	public static event Action<string> purchaseFailed;
	public static event Action restoreSucceeded;
	public static event Action<string> restoreFailed;

	private static bool confirm;

	// Only tests call this.
	public static void ConfirmPurchasesForTest(bool confirmPurchases)
	{
		confirm = confirmPurchases;
	}

	public static void Init()
	{
		Debug.Log("BillingPlugin: no app store here, purchases are not paid");
	}

	public static void Purchase(string productId)
	{
		if (confirm)
		{
			if (purchaseSucceeded != null) purchaseSucceeded(productId);
		}
		else if (purchaseFailed != null)
		{
			purchaseFailed("no app store: " + productId + " not paid");
		}
	}

	public static void Restore()
	{
		if (confirm)
		{
			if (restoreSucceeded != null) restoreSucceeded();
		}
		else if (restoreFailed != null)
		{
			restoreFailed("no app store: nothing restored");
		}
	}
}
