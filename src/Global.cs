using UnityEngine;

/// <summary>
/// Game-wide settings and services: the app store, analytics and the player's id.
/// </summary>
public class Global {

	public const bool SIMULATE_TABLET = false;
	public const string SpawnInfoFile = "SpawnInfo";
	public const string SpecialInfoFile = "SpecialInfo";
	
	static IStoreSystem activeStore;
	
	/// <summary>
	/// Created and initialized on first use, so the callers' handlers attach to one store.
	/// </summary>
	public static IStoreSystem ActiveStore {
		get {
			if(activeStore == null) {
				activeStore = new GooglePlayStore();
				activeStore.Initialize();
			}
			return activeStore;
		}
	}
	
	/// <summary>
	/// A random id made on the first call and kept in PlayerPrefs.
	/// </summary>
	public static string GetUniquePlayerID {
		get {
			if(!PlayerPrefs.HasKey("playerID")) {
				PlayerPrefs.SetString("playerID", System.Guid.NewGuid().ToString("N"));
			}
			return PlayerPrefs.GetString("playerID");
		}
	}
	
	/// <summary>
	/// An analytics event on the current scene's page.
	/// </summary>
	public static void LogEvent(string category, string action, string label, int value) {
		GoogleAnalyticsHelper.LogEvent(string.Empty, category, action, label, value);
	}
}
