using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Starts the game as the host does, with its own saved preferences, and types lines as a player would.
static class Host
{
	public static string Prefs;

	// A new folder starts a new player; the same folder starts the game again for the same player. SD unless hd.
	public static void Boot(int seed = 1, string prefs = null, bool hd = false)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Prefs);
		// A run the last game left unfinished ends as quitting it from the pause screen does.
		if (Player.Singleton != null)
			Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		Engine.Reset();
		// Static handlers of the last game's screens outlive its objects.
		GoldManager.goldChanged = null;
		PauseManager.onPause = PauseManager.onResume = null;
		UpgradeSelect.upgradeChanged = null;
		PoolManager.resetPools = null;
		// So do the upgrades it read from the prefs.
		Player.Upgrades = null;
		// And the run and totals, which the game reads back only when the prefs hold them.
		ObjectiveData.runningTotals = ObjectiveData.currentRun = default(SessionData);
		// And a pause the last run ended in.
		PauseManager.Resume();
		// And a games-services sign-in, so each game starts signed out.
		PlayGameServices.signOut();
		// And the nuggets it handed out.
		foreach (string f in new[] { "inactiveLast", "activeLast" })
			typeof(Pickup).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		Engine.LoadLevel("graphics_select");
		Program.Run(Program.Frame * 2);
		Type(hd ? "tap 256 240" : "tap 64 240");
		for (int i = 0; i < 600 && (HudManager.GetActiveUI() as StartUI) == null; i++)
			Engine.RunFrame(Program.Frame);
		Program.Run(1f);
	}

	public static void Type(params string[] lines)
	{
		foreach (string line in lines)
			Program.Command(line.Split(' '));
	}

	public static void Tap(Component c)
	{
		Vector3 p = HudManager.UICamera.WorldToScreenPoint(c.transform.position);
		Type(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	}
}
