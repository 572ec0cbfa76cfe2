// The start: plays the engine's part. Builds the scenes, runs frames at 30 a second and turns typed lines into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public const float Frame = 1f / 30f;
	static Vector3 mouse;

	// An optional number seeds the engine's random numbers, so the same typed lines play much the same game.
	public static void Main(string[] args)
	{
		if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
		Scenes.Register();
		Engine.LoadLevel("graphics_select");
		Run(Frame * 2);
		Status();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
			Status();
		// Leaving the program closes the game, which saves its preferences.
		if (!Engine.QuitRequested) Application.Quit();
	}

	// tap X Y, hold X Y, release, key NAME, wait SECONDS, quit; X and Y are screen pixels from the bottom left.
	public static bool Command(string[] w)
	{
		switch (w.Length == 0 ? "" : w[0])
		{
			case "tap": Mouse(w, true); Run(Frame * 2); Input.SetMouse(mouse, false); Run(Frame * 6); break;
			case "hold": Mouse(w, true); Run(Frame * 2); break;
			case "release": Input.SetMouse(mouse, false); Run(Frame * 6); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Run(Frame * 2); break;
			case "wait": Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "quit": return false;
			case "": break;
			default: Console.WriteLine("commands: tap X Y, hold X Y, release, key Escape, wait SECONDS, quit"); break;
		}
		return true;
	}

	static void Mouse(string[] w, bool down)
	{
		mouse = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0f);
		Input.SetMouse(mouse, down);
	}

	public static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Frame); i > 0 && !Engine.QuitRequested; i--)
			Engine.RunFrame(Frame);
	}

	// Screen, overlay, game state, gold, distance, then what can be tapped now at its screen pixels: the buttons (a shop row's
	// named after its item) and the consumables offered at the start of a run.
	static void Status()
	{
		UIScreen ui = HudManager.GetActiveUI(), overlay = HudManager.GetActiveOverlay();
		string s = "[" + Application.loadedLevelName + " | " + (ui ? ui.name : "-") + " | overlay " + (overlay ? overlay.name : "-") + " | " + GameState.gameState +
			" | gold " + GoldManager.Gold + " | " + ObjectiveData.currentRun.distanceReached + " m]";
		UIScreen top = overlay ? overlay : ui;
		if (top)
			foreach (HudElement h in top.GetComponentsInChildren<HudElement>())
				if (h.Clickable && (h.mouseReleased != null || h.mousePressed != null))
				{
					ItemField row = h.GetComponent<ItemField>() ?? h.transform.parent.GetComponent<ItemField>();
					s += At(row && row.uniqueName != null ? row.uniqueName + (row.gameObject == h.gameObject ? "" : ".button") : h.name, h.transform.position);
				}
		foreach (ConsumableButton b in Object.FindObjectsOfType(typeof(ConsumableButton)))
			s += At(b.icon.name, b.icon.transform.position);
		Console.WriteLine(s + Ahead());
	}

	// While the digger runs: its x, then what lies ahead of it in the level, below it within a screen, nearest first, each thing
	// by name from the left of its parts to their right (near-miss zones left out), in the same screen pixels as the taps.
	static string Ahead()
	{
		Player p = Player.Singleton;
		if (p == null || !Player.Started || p.Dead || !(HudManager.GetActiveUI() is InGameUI)) return "";
		Camera cam = Camera.main;
		List<Transform> things = new List<Transform>();
		Dictionary<Transform, Vector2> spans = new Dictionary<Transform, Vector2>();
		foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
		{
			Vector3 at = c.transform.position;
			Transform named = c.transform;
			while (named.parent != null && named.parent != Level.Singleton.transform) named = named.parent;
			if (!c.enabled || c.gameObject.layer == 11 || named.parent == null || at.y >= p.Position.y || at.y < p.Position.y - 300f ||
				c.GetComponent<NearMissWorm>() || c.GetComponent<NearMissObstacle>()) continue;
			float half = c is SphereCollider ? ((SphereCollider)c).radius : c is BoxCollider ? ((BoxCollider)c).size.x / 2f : 0f;
			half *= Math.Abs(c.transform.lossyScale.x);
			Vector2 span = new Vector2(cam.WorldToScreenPoint(at - Vector3.right * half).x, cam.WorldToScreenPoint(at + Vector3.right * half).x);
			if (!spans.ContainsKey(named)) things.Add(named);
			else span = new Vector2(Math.Min(span.x, spans[named].x), Math.Max(span.y, spans[named].y));
			spans[named] = span;
		}
		things.Sort((a, b) => b.position.y.CompareTo(a.position.y));
		string s = " | digger x " + (int)cam.WorldToScreenPoint(p.Position).x + ", ahead:";
		foreach (Transform t in things)
			s += " " + t.name.Replace("(Clone)", "").Replace(" pool", "") + "@" + (int)spans[t].x + "-" + (int)spans[t].y;
		return s;
	}

	static string At(string name, Vector3 world)
	{
		Vector3 p = HudManager.UICamera.WorldToScreenPoint(world);
		return p.x >= 0f && p.x < Screen.width && p.y >= 0f && p.y < Screen.height ? " " + name + "@" + (int)p.x + "," + (int)p.y : "";
	}
}
