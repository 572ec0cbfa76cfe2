// Stand-in for the Chartboost Android ad plug-in: no ad network here, so nothing is shown.
using UnityEngine;

public static class ChartBoostAndroid
{
	private static bool cached;

	public static void init(string appId, string appSignature)
	{
		Debug.Log("ChartBoost: init " + appId);
	}

	public static void onStart()
	{
	}

	public static void cacheInterstitial(string location = null)
	{
		cached = true;
	}

	public static bool hasCachedInterstitial()
	{
		return cached;
	}

	// Uses up the cached interstitial; nothing is drawn.
	public static void showInterstitial(string location = null)
	{
		cached = false;
		Debug.Log("ChartBoost: interstitial (not shown)");
	}
}
