// The game's scenes and prefabs, built in code as Unity's scene and prefab files would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public const int Width = 320, Height = 480;
	// The UI lies apart from the game world; both cameras show 200 x 300 units.
	static readonly Vector3 UI = new Vector3(1000f, 0f, 0f);

	// Array and list lengths as the scenes hold them; any other holds four.
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
		{ "particleList", 16 }, { "entries", 3 }, { "groundLayers", 1 }, { "characters", 3 }, { "icons", 3 },
		{ "pretouchObjects", 1 }, { "textDisplays", 1 }, { "materials", 44 }, { "flames", 10 }, { "upgradeButtons", 9 },
	};
	// Components that objects made for a field hold besides what the field asks for, by field name.
	static readonly Dictionary<string, string> holds = new Dictionary<string, string> {
		{ "Diamond", "PackedSprite" }, { "Nugget", "PackedSprite" }, { "centerPart", "Destructible SphereCollider" },
		{ "wormSections", "WormPiece PackedSprite SphereCollider" }, { "wall", "WallCollision" },
		{ "entryCollider", "BoxCollider" }, { "exitCollider", "BoxCollider" }, { "window", "Animation" }, { "explodeEffect", "Animation" },
		{ "nearMiss", "BoxCollider" }, { "cacheInButton", "TextSprite" }, { "Top", "PositionRelative" }, { "Bottom", "PositionRelative" },
		{ "nugget", "PositionRelative" }, { "leftUpgradeIcon", "PositionRelative" }, { "rightUpgradeIcon", "PositionRelative" },
		{ "leftUpgrade", "PositionRelative" }, { "rightUpgrade", "PositionRelative" },
	};
	// Fields that hold a subclass of their type, by field name.
	static readonly Dictionary<string, string> kinds = new Dictionary<string, string> { { "options", "OptionsCollapsable" } };
	// References the scenes leave empty: the code checks them or sets them itself.
	static readonly HashSet<string> empty = new HashSet<string> { "container", "relative", "T", "dObject", "gameCenterButton", "relativeTo" };

	// Every sprite holds the animations the code plays by name or number.
	static readonly UVAnimation[] anims = Anims("Explosion ObstacleFlame SpecialPickup Diamond Nugget Sparkle warning death final " +
		"blonde_shop redhead_shop richdude_shop epic_blonde epic_redhead epic_richdude scared_blonde scared_redhead scared_richdude " +
		"smile_blonde smile_redhead smile_richdude sfx_on sfx_off music_on music_off " +
		"afterburner adamantite_drill auto_railgun carbon_hull escape_pod shield_generator worm_repellor recycle_bin time_attractor");

	static Vector3 origin;
	static int slot = 36, seeds;

	public static void Register()
	{
		Screen.width = Width;
		Screen.height = Height;
		Engine.RegisterLevel("graphics_select", GraphicsSelect);
		Engine.RegisterLevel("graphics_check", Loading);
		Engine.RegisterLevel("1", Game);
	}

	// Level 0: SD or HD is tapped on the main camera's view.
	static void GraphicsSelect()
	{
		GameObject cam = Cam("Main Camera", "MainCamera", Vector3.zero, "GraphicSelect", "AudioListener");
		GameObject all = Go("allObjects", null);
		Set(cam, "GraphicSelect", "allObjects", all);
		Go("SD", all.transform, "BoxCollider").transform.position = new Vector3(-60f, 0f, 0f);
		Go("HD", all.transform, "BoxCollider").transform.position = new Vector3(60f, 0f, 0f);
		foreach (BoxCollider b in all.GetComponentsInChildren<BoxCollider>()) b.size = new Vector3(100f, 60f, 10f);
	}

	// The loading scene: the leader splash, then Preloader loads the atlases and level "1" and goes with its children.
	static void Loading()
	{
		Component tm = Go("TextureManager", null, "TextureManager").GetComponent(Type("TextureManager"));
		Set(tm, "textureNames", Array.ConvertAll(Enum.GetNames(Type("MaterialIndex")), n => "Textures/Android/" + n));
		foreach (string n in Enum.GetNames(Type("MaterialIndex")))
			Resources.Register("Textures/Android/" + n, new Texture2D(2, 2) { name = n });
		Fill(tm);
		GameObject root = Go("Preloader", null, "Preloader");
		Behaviour pre = (Behaviour)root.GetComponent(Type("Preloader"));
		pre.enabled = false;
		Fill(pre);
		((GameObject[])Get(pre, "pretouchObjects"))[0].active = false;
		Cam("Loading Camera", "MainCamera", Vector3.zero).transform.parent = root.transform;
		GameObject leader = Go("Leader", root.transform, "LeaderFade");
		Set(leader, "LeaderFade", "leader", leader.renderer);
		Set(leader, "LeaderFade", "preloaderScript", pre);
	}

	// Level "1": the menus, the run and the minigame.
	static void Game()
	{
		Cam("UICamera", "UICamera", UI);
		Cam("Main Camera", "MainCamera", Vector3.zero, "AudioListener", "Animation", "CameraAnimation");
		// Awake and Update run in the order made: input first, then the HUD and the letter pools, as the others write text.
		Go("MouseInputManager", null, "MouseInputManager");
		Fill(Go("HudManager", null, "HudManager").GetComponent(Type("HudManager")));
		foreach (string f in new[] { "FontSprite", "ShopFontSprite", "ScoreFontSprite", "MinigameFontSprite" })
			Pool(f, 10, "PackedSprite");
		GameObject level = Go("Level", null, "Level");
		Fill(Go("Sidebars", level.transform, "Sidebars").GetComponent(Type("Sidebars")));

		// The screens, each on the UI camera with its buttons on a grid.
		Go("ObjectiveData", null, "ObjectiveData");
		GameObject start = Menu("StartUI", true);
		Component su = start.GetComponent(Type("StartUI"));
		Fill(Add(((Component)Get(su, "grantooButton")).gameObject, "GrantooButton"));
		Go("tapToStart", ((Component)Get(su, "start")).transform, "TextSprite");
		Component options = (Component)Get(su, "options");
		foreach (string b in new[] { "soundButton", "musicButton", "creditsButton" })
			((Component)Get(options, b)).transform.parent = ((GameObject)Get(options, "items")).transform;
		Menu("ObjectiveScreen", false, new[] { "entries" });
		Menu("CharacterSelectUI", false, new string[0], "CharacterSelect");
		foreach (string s in new[] { "InGameUI", "PauseUI", "ScoreScreen", "MiniGameUI", "CreditsUI", "RateScreen" })
			Menu(s);
		// The shop's rows are items of its list; the upgrade buttons show their upgrade's icon, in Upgrade order.
		Component shop = Menu("ShopMenu").GetComponent(Type("ShopMenu"));
		foreach (Component row in (IEnumerable)Get(shop, "itemFieldButtons"))
		{
			row.transform.parent = ((Component)Get(shop, "itemList")).transform;
			Fill(Add(row.gameObject, "ItemField"));
		}
		int u = 0;
		foreach (PackedSprite b in (IEnumerable)Get(Menu("UpgradeSelect").GetComponent(Type("UpgradeSelect")), "upgradeButtons"))
		{
			b.playAnimOnStart = true;
			b.defaultAnim = Array.FindIndex(anims, a => a.name == Enum.GetName(Type("Upgrade"), u).ToLower());
			u++;
		}
		Go("BlackScreen", null, "Sprite", "BlackScreen").transform.position = UI;
		Go("WhiteScreen", null, "Sprite", "WhiteScreen").transform.position = UI;

		GameObject player = Go("Player", null, "Player", "AudioSource");
		Component p = player.GetComponent(Type("Player"));
		Set(p, "LevelTransform", level.transform);
		Set(p, "machineExplosion", Prefab("machineExplosion", "ParticleEmitter"));
		Set(p, "digHole", Prefab("digHole"));
		Fill(p);
		// Each wagon of the chain swings on its own animation and carries a hit sphere; the near-miss sphere rides the first.
		IList chains = (IList)Get(p, "drillChains");
		SphereCollider[] hits = (SphereCollider[])Get(p, "colliders");
		for (int i = 0; i < chains.Count; i++)
		{
			Transform chain = (Transform)chains[i];
			chain.localPosition = new Vector3(0f, 20f * i, 0f);
			((Animation)chain.gameObject.AddComponent(typeof(Animation))).clip = new AnimationClip { name = "swing", length = 1f };
			Attach(hits[i], chain, 10f).gameObject.AddComponent(typeof(Rigidbody));
		}
		Attach((SphereCollider)Get(p, "nearMissCollider"), (Transform)chains[0], 30f);
		GameObject turret = Go("RailgunTurret", player.transform);
		turret.tag = "RailgunTurret";
		Go("RailgunShoot", turret.transform).tag = "RailgunShoot";
		Go("RailgunDummy", player.transform).tag = "RailgunDummy";

		GameObject ground = Go("Ground", level.transform, "Ground");
		ground.transform.position = new Vector3(0f, 0f, 50f);
		Component g = ground.GetComponent(Type("Ground"));
		Set(g, "level", level.GetComponent(Type("Level")));
		Set(g, "player", player);
		Set(g, "layerPrefabs", new List<Object> { Layer(0), Layer(1), Layer(2), Layer(3) });
		Set(g, "dirtCaveTransition", Prefab("DirtCave"));
		Set(g, "caveDirtTransition", Prefab("CaveDirt"));
		Set(g, "lavaPath", Prefab("LavaPath", "PathMesh"));
		Fill(g);
		Dress(((Component)((IList)Get(g, "groundLayers"))[0]).gameObject, 0);

		GameObject spawner = Go("Spawner", null, "Spawner");
		Component sp = spawner.GetComponent(Type("Spawner"));
		Set(sp, "LevelTransform", level.transform);
		Set(sp, "wormObject", Engine.Prefab(() => {
			GameObject w = Go("Worm", null, "Worm");
			Go("shield", w.transform, "Destructible", "SphereCollider");
			Fill(w.GetComponent(Type("Worm")));
			return w;
		}));
		Set(sp, "specialObject", Prefab("Special", "SphereCollider", "Special"));
		Set(sp, "caveParralaxItems", new List<Object> { Prefab("CaveItem", "Parralax") });
		Fill(sp);

		Component mw = Go("MotherWorm", level.transform, "MotherWorm").GetComponent(Type("MotherWorm"));
		Set(mw, "lavaParticle", Prefab("lavaParticle", "ParticleEmitter"));
		Fill(mw);
		foreach (string s in new[] { "MenuEnvironment", "StartupGraphics", "Minigame", "Notification", "StartupConsumables", "ZigzagCollider" })
			Fill(Go(s, null, s).GetComponent(Type(s)));
		Go("ZigzagArrows", level.transform, "Sprite", "ZigzagArrows");
		Go("TronTrail", Go("HeadstartTrail", player.transform, "Sprite", "HeadstartTrail").transform, "TronTrail");
		Go("SparkleParticle", null, "ParticleEmitter", "SparkleParticle");
		Go("text", Go("SecondCollectedSprite", null, "SecondCollectedSprite").transform, "TextSprite");

		// The pools: a seed object with init set fills each from its prefab.
		foreach (string s in new[] { "Obstacle", "Pickup", "HeartPickup", "Booster", "Bullet", "SideMountain", "DigHole", "RailObstacle", "TrackSection", "FloatingText", "BouncyIcon" })
			Pool(s, s == "DigHole" ? 60 : 10, s == "Obstacle" ? "BoxCollider" : "SphereCollider", "PackedSprite");
		Component gc = Go("GoldCluster pool", null, "GoldCluster").GetComponent(Type("GoldCluster"));
		Set(gc, "init", true);
		Set(gc, "prefabs", new Object[] { Shape("line", 0, 20, 40, 60), Shape("pair", 0, 30) });
		Component cog = Go("SecondsCog pool", null, "PackedSprite", "TronTrail", "SphereCollider", "SecondsCog").GetComponent(Type("SecondsCog"));
		Set(cog, "init", true);
		Fill(cog);
		Resources.Register("Prefabs/SecondsCog", Prefab("SecondsCog", "PackedSprite", "TronTrail", "SphereCollider", "SecondsCog"));
		Resources.Register("Prefabs/Railgun", Prefab("Railgun", "Railgun"));
		Resources.Register("Prefabs/RailgunHit", Prefab("RailgunHit", "PackedSprite"));
		Resources.Register("Prefabs/goldParticles", Prefab("goldParticles", "ParticleEmitter"));
		foreach (string clip in new[] { "SFX/New_17_October/GD_firetrap-break2", "Sfx/Effects/GD_gold3", "Sfx/Effects/laserSound",
			"Sfx/New_17_October/GD_lifeheart2", "Sfx/New_17_October/GD_worm-death2", "Sfx/New_17_October/GD_worm" })
			Resources.Register(clip, new AudioClip { name = clip });
	}

	// A screen of the UI, its buttons on a grid of 4 x 9 slots. The fields named first are made before the screen, so they start
	// first; the components named in children get objects of their own under the screen.
	static GameObject Menu(string type, bool activateOnStart = false, string[] first = null, params string[] children)
	{
		first = first ?? new string[0];
		origin = UI;
		slot = 0;
		object[] made = Array.ConvertAll(first, f => Make(Type(type).GetField(f).FieldType, f, null, 0));
		GameObject go = Go(type, null, type);
		go.transform.position = UI;
		Component c = go.GetComponent(Type(type));
		for (int i = 0; i < first.Length; i++)
		{
			foreach (Component e in (IEnumerable)made[i]) e.transform.parent = go.transform;
			Set(c, first[i], made[i]);
		}
		Set(c, "ActivateOnStart", activateOnStart);
		// Shown or hidden a frame late, once its children have started.
		Set(c, "framesToWait", 1);
		Fill(c);
		foreach (string k in children) Fill(Go(k, go.transform, k).GetComponent(Type(k)));
		slot = 36;
		return go;
	}

	static SphereCollider Attach(SphereCollider c, Transform to, float radius)
	{
		c.transform.parent = to;
		c.transform.localPosition = Vector3.zero;
		c.radius = radius;
		return c;
	}

	// A pool's seed object with init set, out of the way until it goes; its prefab an asset.
	static void Pool(string type, int size, params string[] with)
	{
		Component c = Go(type + " pool", null, type).GetComponent(Type(type));
		c.transform.position = new Vector3(-5000f - 1000f * seeds++, 0f, 0f);
		Set(c, Field(c, "selfInit") != null ? "selfInit" : "init", true);
		Set(c, Field(c, "pickupPrefab") != null ? "pickupPrefab" : "prefab", Prefab(type, new List<string>(with) { type }.ToArray()));
		if (Field(c, "poolSize") != null) Set(c, "poolSize", size);
		Fill(c);
	}

	static GameObject Prefab(string name, params string[] with)
	{
		return Engine.Prefab(() => {
			GameObject go = Go(name, null, with);
			foreach (string w in with) Fill(go.GetComponent(Type(w)));
			return go;
		});
	}

	// A ground layer prefab of the given LayerType.
	static Object Layer(int type)
	{
		return Engine.Prefab(() => Dress(Go("Layer" + type, null, "GroundLayer"), type));
	}

	// A ground layer lies on layer 11, where the player's ray finds it.
	static GameObject Dress(GameObject go, int type)
	{
		go.AddComponent(typeof(BoxCollider));
		go.layer = 11;
		go.transform.localScale = new Vector3(400f, 1000f, 1f);
		Set(go, "GroundLayer", "type", Enum.ToObject(Type("LayerType"), type));
		return go;
	}

	// A gold cluster shape: its children mark the nuggets.
	static Object Shape(string name, params float[] ys)
	{
		return Engine.Prefab(() => {
			GameObject go = Go(name, null, "GoldCluster");
			foreach (float y in ys) new GameObject("mark").transform.parent = go.transform;
			int i = 0;
			foreach (Transform t in go.transform) t.localPosition = new Vector3(0f, -ys[i++], 0f);
			return go;
		});
	}

	static GameObject Cam(string name, string tag, Vector3 position, params string[] with)
	{
		GameObject go = Go(name, null, "Camera");
		foreach (string w in with) Add(go, w);
		go.tag = tag;
		go.transform.position = position - Vector3.forward * 100f;
		Camera cam = (Camera)go.GetComponent(Type("Camera"));
		cam.orthographic = true;
		cam.orthographicSize = 150f;
		return go;
	}

	// A new object with a renderer of its own material, and the components named.
	static GameObject Go(string name, Transform parent, params string[] with)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		Add(go, "MeshRenderer");
		go.renderer.sharedMaterial = new Material();
		foreach (string w in with) Add(go, w);
		return go;
	}

	static Component Add(GameObject go, string type)
	{
		Component c = go.AddComponent(Type(type));
		if (Type("Destructible").IsInstanceOfType(c)) go.layer = 16;
		// Things here are tens of units across.
		if (c is SphereCollider) ((SphereCollider)c).radius = 10f;
		if (c is BoxCollider) ((BoxCollider)c).size = new Vector3(20f, 20f, 200f);
		SpriteRoot s = c as SpriteRoot;
		if (s != null)
		{
			s.SetSize(40f, 24f);
			if (s is PackedSprite)
			{
				((PackedSprite)s).animations = anims;
				go.AddComponent(typeof(Animation));
			}
		}
		if (c is HudElement && slot < 36)
		{
			go.transform.position = origin + new Vector3(-75f + 50f * (slot % 4), 120f - 30f * (slot / 4), 0f);
			slot++;
		}
		return c;
	}

	// Sets each empty public reference of a game component as the scene does: to the owner above it (a back reference),
	// or to a new child object holding what the field asks for.
	static void Fill(Component c, int depth = 0)
	{
		for (Type t = c.GetType(); t != null && t.Assembly.GetName().Name == "Game" && !typeof(SpriteRoot).IsAssignableFrom(t); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				object v = f.GetValue(c);
				if (empty.Contains(f.Name) || (v is Object o ? o : v is ICollection l ? l.Count > 0 : v != null)) continue;
				object n = Owner(c.transform, f.FieldType) ?? Make(f.FieldType, depth > 0 ? c.name + "." + f.Name : f.Name, c.transform, depth);
				if (n != null) f.SetValue(c, n);
			}
	}

	static object Owner(Transform from, Type type)
	{
		if (!typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(SpriteRoot).IsAssignableFrom(type)) return null;
		for (Transform t = from; t != null; t = t.parent)
			if (t.GetComponent(type) != null) return t.GetComponent(type);
		return null;
	}

	static object Make(Type type, string name, Transform parent, int depth)
	{
		Type e = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		if (e != null)
		{
			int n;
			if (!lengths.TryGetValue(name.Substring(name.LastIndexOf('.') + 1), out n)) n = 4;
			IList list = type.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < n; i++)
			{
				object item = Make(e, name + i, parent, depth);
				if (item == null) return null;
				if (type.IsArray) list[i] = item; else list.Add(item);
			}
			return list;
		}
		string field = new string(name.Substring(name.LastIndexOf('.') + 1).TrimEnd("0123456789".ToCharArray())), extra;
		string[] with = holds.TryGetValue(field, out extra) ? extra.Split(' ') : new string[0];
		if (type == typeof(GameObject)) return Go(name, parent, with);
		if (type == typeof(Transform)) return Go(name, parent, with).transform;
		if (type == typeof(Renderer)) return Go(name, parent).renderer;
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth < 3)
		{
			Component c = Add(Go(name, parent), kinds.TryGetValue(field, out extra) ? extra : type.FullName);
			foreach (string w in with) Fill(Add(c.gameObject, w));
			if (type.Assembly.GetName().Name == "Game") Fill(c, depth + 1);
			return c;
		}
		if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject))
			return Activator.CreateInstance(type);
		return null;
	}

	static UVAnimation[] Anims(string names)
	{
		List<UVAnimation> list = new List<UVAnimation>();
		foreach (string n in names.Split(' ')) list.Add(new UVAnimation { name = n, frameCount = 6 });
		while (list.Count < 40) list.Add(new UVAnimation { name = "frame" + list.Count, frameCount = 6 });
		return list.ToArray();
	}

	static Type Type(string name)
	{
		foreach (string a in new[] { "Game", "Stubs" })
			foreach (string n in new[] { name, "UnityEngine." + name })
				if (System.Type.GetType(n + ", " + a) != null) return System.Type.GetType(n + ", " + a);
		throw new Exception("no type " + name);
	}
	static FieldInfo Field(object o, string name) { return o.GetType().GetField(name); }
	static object Get(object o, string name) { return Field(o, name).GetValue(o); }
	static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }
	static void Set(GameObject go, string type, string name, object value) { Set(go.GetComponent(Type(type)), name, value); }
}
