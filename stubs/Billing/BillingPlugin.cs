// Stand-in for the app-store billing plug-in: no store here, so every purchase and restore fails (unpaid), answered a frame later as a store does.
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
		Answer(() => { if (purchaseFailed != null) purchaseFailed("no app store: " + productId + " not paid"); });
	}

	public static void Restore()
	{
		Answer(() => { if (restoreFailed != null) restoreFailed("no app store: nothing restored"); });
	}

	static void Answer(Action answer)
	{
		new GameObject("BillingAnswer").AddComponent<BillingAnswer>().answer = answer;
	}
}

// Delivers the store's answer on its first update.
public class BillingAnswer : MonoBehaviour
{
	public Action answer;

	void Update()
	{
		answer();
		Destroy(gameObject);
	}
}
