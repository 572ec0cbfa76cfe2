// Stand-in for the app-store billing plug-in: no store here, so every purchase and restore fails (unpaid).
using System;
using UnityEngine;

public static class BillingPlugin
{
	public static event Action<string> purchaseSucceeded;
	public static event Action<string> purchaseFailed;
	public static event Action restoreSucceeded;
	public static event Action<string> restoreFailed;

	public static void Init()
	{
		Debug.Log("BillingPlugin: no app store here, purchases are not paid");
	}

	public static void Purchase(string productId)
	{
		if (purchaseFailed != null) purchaseFailed("no app store: " + productId + " not paid");
	}

	public static void Restore()
	{
		if (restoreFailed != null) restoreFailed("no app store: nothing restored");
	}
}
