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

	// Array and list lengths as the scenes hold them, by field name; any other holds four.
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
		{ "particleList", (int)WagonType.NUM_WAGONS }, { "entries", 3 }, { "groundLayers", 1 }, { "characters", 3 }, { "icons", 3 },
		{ "pretouchObjects", 1 }, { "textDisplays", 1 }, { "materials", 44 }, { "flames", 10 }, { "upgradeButtons", (int)Upgrade.AMOUNT },
		{ "itemFieldButtons", 5 },
	};
	// What objects made for a field hold besides what the field asks for, by field name ("owner.field" where the name is common).
	static readonly Dictionary<string, Type[]> holds = new Dictionary<string, Type[]> {
		{ "Diamond", new[] { typeof(PackedSprite) } }, { "Nugget", new[] { typeof(PackedSprite) } },
		{ "centerPart", new[] { typeof(Destructible), typeof(SphereCollider) } }, { "nearMiss", new[] { typeof(BoxCollider) } },
		{ "wormSections", new[] { typeof(WormPiece), typeof(PackedSprite), typeof(SphereCollider) } }, { "wall", new[] { typeof(WallCollision) } },
		{ "entryCollider", new[] { typeof(BoxCollider) } }, { "exitCollider", new[] { typeof(BoxCollider) } },
		{ "window", new[] { typeof(Animation) } }, { "explodeEffect", new[] { typeof(Animation) } },
		{ "Top", new[] { typeof(PositionRelative) } }, { "Bottom", new[] { typeof(PositionRelative) } }, { "nugget", new[] { typeof(PositionRelative) } },
		{ "leftUpgrade", new[] { typeof(PositionRelative) } }, { "rightUpgrade", new[] { typeof(PositionRelative) } },
		{ "leftUpgradeIcon", new[] { typeof(PositionRelative) } }, { "rightUpgradeIcon", new[] { typeof(PositionRelative) } },
		{ "icons.icon", new[] { typeof(BoxCollider) } }, { "goldMound", new[] { typeof(BoxCollider) } }, { "railParticles", new[] { typeof(PackedSprite) } },
	};
	// Names the code looks objects up by, by field name.
	static readonly Dictionary<string, string> names = new Dictionary<string, string> {
		{ "diggersButton", "DiggersIcon" }, { "goldButton", "GoldIcon" }, { "utilityButton", "UtilityIcon" },
		{ "upgradeButton", "UpgradeIcon" }, { "drillsButton", "DrillsIcon" }, { "wagonsButton", "WagonsIcon" },
	};
	// Layers the code's rays look on: the consumable icons and the minigame's mound.
	static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "icons.icon", 17 }, { "goldMound", 22 } };
	// References the scenes leave empty: the code checks them or sets them itself.
	static readonly HashSet<string> empty = new HashSet<string> { "container", "relative", "relativeTo", "T", "dObject" };

	// Every sprite holds the animations the code plays by name or number.
	static readonly UVAnimation[] anims = Anims("Explosion ObstacleFlame SpecialPickup Diamond Nugget Sparkle warning death final " +
		"blonde_shop redhead_shop richdude_shop epic_blonde epic_redhead epic_richdude scared_blonde scared_redhead scared_richdude " +
		"smile_blonde smile_redhead smile_richdude sfx_on sfx_off music_on music_off " +
		"afterburner adamantite_drill auto_railgun carbon_hull escape_pod shield_generator worm_repellor recycle_bin time_attractor");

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
		GameObject all = Go("allObjects", null);
		Cam("Main Camera", "MainCamera", Vector3.zero, typeof(GraphicSelect), typeof(AudioListener)).GetComponent<GraphicSelect>().allObjects = all;
		Go("SD", all.transform, typeof(BoxCollider)).transform.position = new Vector3(-60f, 0f, 0f);
		Go("HD", all.transform, typeof(BoxCollider)).transform.position = new Vector3(60f, 0f, 0f);
		foreach (BoxCollider b in all.GetComponentsInChildren<BoxCollider>()) b.size = new Vector3(100f, 60f, 10f);
	}

	// The loading scene: the leader splash, then Preloader loads the atlases and level "1" and goes with its children.
	static void Loading()
	{
		TextureManager tm = Go("TextureManager", null, typeof(TextureManager)).GetComponent<TextureManager>();
		tm.textureNames = Array.ConvertAll(Enum.GetNames(typeof(MaterialIndex)), n => "Textures/Android/" + n);
		foreach (string n in tm.textureNames)
			foreach (string path in new[] { n, n + HighresGraphicReplace.HD_SUFFIX }) Resources.Register(path, new Texture2D(2, 2) { name = path });
		Fill(tm);
		// Made after TextureManager and before Preloader, so its Awake runs between theirs.
		Go("HighresGraphicReplace", null, typeof(HighresGraphicReplace)).GetComponent<HighresGraphicReplace>().textureManager = tm;
		Preloader pre = Go("Preloader", null, typeof(Preloader)).GetComponent<Preloader>();
		pre.enabled = false;
		Fill(pre);
		pre.pretouchObjects[0].active = false;
		Cam("Loading Camera", "MainCamera", Vector3.zero).transform.parent = pre.transform;
		LeaderFade leader = Go("Leader", pre.transform, typeof(LeaderFade)).GetComponent<LeaderFade>();
		leader.leader = leader.renderer;
		leader.preloaderScript = pre;
	}

	// Level "1": the menus, the run and the minigame. Awake and Update run in the order made: input first, then the HUD
	// and the letter pools, as the others write text.
	static void Game()
	{
		Cam("UICamera", "UICamera", UI);
		Cam("Main Camera", "MainCamera", Vector3.zero, typeof(AudioListener), typeof(Animation), typeof(CameraAnimation));
		Go("MouseInputManager", null, typeof(MouseInputManager));
		// The shop is made before the HUD, so it updates first and sees the release that ends a drag before the HUD claims it.
		// Its category buttons belong to its category view; its rows stand 105 apart in a column, the first above the screen and
		// the last below it, each a field of its item list with the buy button to its right.
		ShopMenu shop = Menu<ShopMenu>();
		foreach (HudElement b in new[] { shop.diggersButton, shop.goldButton, shop.utilityButton, shop.upgradeButton, shop.drillsButton, shop.wagonsButton })
			b.transform.parent = shop.categoryView.transform;
		foreach (HudElement b in new[] { shop.leftUpgrade, shop.leftUpgradeIcon, shop.rightUpgrade, shop.rightUpgradeIcon })
			b.GetComponent<PositionRelative>().offset = new Vector2(b == shop.leftUpgrade || b == shop.leftUpgradeIcon ? -0.25f : 0.25f, 0f);
		for (int i = 0; i < shop.itemFieldButtons.Length; i++)
		{
			Transform row = shop.itemFieldButtons[i].transform;
			row.parent = shop.itemList.transform;
			row.position = UI + new Vector3(-70f, 200f - 105f * i, 0f);
			ItemField field = row.gameObject.AddComponent<ItemField>();
			Fill(field, 1);
			field.button.transform.localPosition = new Vector3(140f, 0f, 0f);
		}
		Fill(Go("HudManager", null, typeof(HudManager)).GetComponent<HudManager>());
		foreach (Type f in new[] { typeof(FontSprite), typeof(ShopFontSprite), typeof(ScoreFontSprite), typeof(MinigameFontSprite) })
			Pool(f, 10, typeof(PackedSprite));
		Level level = Go("Level", null, typeof(Level)).GetComponent<Level>();
		Fill(Go("Sidebars", level.transform, typeof(Sidebars)).GetComponent<Sidebars>());
		Go("ObjectiveData", null, typeof(ObjectiveData));

		// The screens, on the UI camera with their buttons on a grid; the options' buttons fold away with its items.
		StartUI start = Menu<StartUI>(true);
		Fill(start.grantooButton.gameObject.AddComponent<GrantooButton>());
		start.gameCenterButton.gameObject.AddComponent<PlayServicesButton>();
		Go("tapToStart", start.start.transform, typeof(TextSprite));
		// The best distance stands on a frame sprite, which the screen shows before it writes the distance.
		Add(start.personalBest.gameObject, typeof(Sprite));
		OptionsCollapsable options = (OptionsCollapsable)start.options;
		foreach (HudElement b in new[] { options.soundButton, options.musicButton, options.creditsButton }) b.transform.parent = options.items.transform;
		Menu<ObjectiveScreen>(false, "entries");
		Menu<CharacterSelectUI>(false, null, typeof(CharacterSelect));
		Menu<InGameUI>();
		Menu<PauseUI>();
		Menu<ScoreScreen>();
		Menu<CreditsUI>();
		Menu<RateScreen>();
		Go("text", Menu<MiniGameUI>().cacheInButton.transform, typeof(TextSprite));
		// The upgrade buttons show their upgrade's icon, in Upgrade order.
		HudElement[] upgrades = Menu<UpgradeSelect>().upgradeButtons;
		for (int i = 0; i < upgrades.Length; i++)
		{
			upgrades[i].playAnimOnStart = true;
			upgrades[i].defaultAnim = Array.FindIndex(anims, a => a.name == Inventory.AnimationFromUpgrade((Upgrade)i));
		}
		Go("BlackScreen", null, typeof(Sprite), typeof(BlackScreen)).transform.position = UI;
		Go("WhiteScreen", null, typeof(Sprite), typeof(WhiteScreen)).transform.position = UI;

		// The digger: each wagon of its chain swings on an animation and carries a hit sphere; the near-miss sphere rides the first.
		Player player = Go("Player", null, typeof(Player), typeof(AudioSource)).GetComponent<Player>();
		player.LevelTransform = level.transform;
		player.machineExplosion = Prefab("machineExplosion", typeof(ParticleEmitter));
		player.digHole = Prefab("digHole");
		Fill(player);
		for (int i = 0; i < player.drillChains.Count; i++)
		{
			Transform chain = player.drillChains[i];
			chain.localPosition = new Vector3(0f, 20f * i, 0f);
			chain.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "swing", length = 1f };
			Attach(player.colliders[i], chain, 10f).gameObject.AddComponent<Rigidbody>();
		}
		Attach(player.nearMissCollider, player.drillChains[0], 30f);
		GameObject turret = Go("RailgunTurret", player.transform);
		turret.tag = "RailgunTurret";
		Go("RailgunShoot", turret.transform).tag = "RailgunShoot";
		Go("RailgunDummy", player.transform).tag = "RailgunDummy";
		Go("TronTrail", Go("HeadstartTrail", player.transform, typeof(Sprite), typeof(HeadstartTrail)).transform, typeof(TronTrail));

		// The ground behind the digger, outside the level, which it moves itself; its layers one prefab per LayerType.
		Ground ground = Go("Ground", null, typeof(AudioSource), typeof(Ground)).GetComponent<Ground>();
		ground.transform.position = new Vector3(0f, 0f, 50f);
		ground.level = level;
		ground.player = player.gameObject;
		ground.layerPrefabs = new List<Object>();
		for (int i = 0; i < (int)LayerType.NUM_LAYERS; i++)
		{
			LayerType type = (LayerType)i;
			ground.layerPrefabs.Add(Engine.Prefab(() => Dress(Go(type.ToString(), null, typeof(GroundLayer)).GetComponent<GroundLayer>(), type)));
		}
		ground.dirtCaveTransition = Prefab("DirtCave");
		ground.caveDirtTransition = Prefab("CaveDirt");
		Fill(ground);
		// The red grounds stand away until placed; each boundary spans the dig area, the entry met first. Turned 270 on x,
		// the ground's local z runs up the screen and its layers, planes scaled to 300 x 300, face the camera; the first
		// stands as Reset puts it.
		foreach (RedGround red in new[] { ground.firstRedGround, ground.secondRedGround })
		{
			red.transform.parent = null;
			red.transform.position = new Vector3(0f, 5000f, 0f);
			red.entryCollider.GetComponent<BoxCollider>().size = red.exitCollider.GetComponent<BoxCollider>().size = new Vector3(200f, 20f, 20f);
			red.exitCollider.transform.localPosition = new Vector3(0f, 20f, 0f);
		}
		ground.transform.rotation = Quaternion.Euler(270f, 0f, 0f);
		ground.transform.localScale = new Vector3(30f, 30f, 30f);
		Dress(ground.groundLayers[0], LayerType.DIRT).transform.localPosition = -Vector3.forward * 3.47f;
		// The lava paths, shown in turn, long enough for the lava mode's 5000 and the layers coming and going; each builds its
		// mesh at start and hides. A path is dirt on layer 11, in front of the lava, where the digger's rays find it.
		for (int i = 0; i < 2; i++)
		{
			PathMesh path = Go("LavaPath" + i, null, typeof(PathMesh), typeof(GroundLayer)).GetComponent<PathMesh>();
			path.gameObject.layer = 11;
			path.length = 5300;
			Fill(path);
		}

		Spawner spawner = Go("Spawner", null, typeof(Spawner)).GetComponent<Spawner>();
		spawner.LevelTransform = level.transform;
		spawner.wormObject = Engine.Prefab(() => {
			GameObject w = Go("Worm", null, typeof(Worm));
			Go("shield", w.transform, typeof(Destructible), typeof(SphereCollider));
			// A digger that passes within 40 of the worm and is not hit has a near miss.
			GameObject near = Go("nearMiss", w.transform, typeof(NearMissWorm), typeof(SphereCollider));
			near.GetComponent<SphereCollider>().radius = 40f;
			Fill(w.GetComponent<Worm>());
			Fill(near.GetComponent<NearMissWorm>());
			return w;
		});
		spawner.specialObject = Prefab("Special", typeof(SphereCollider), typeof(Special));
		// Cave items left and right of the rails and one between; the spawner never picks the same one twice running.
		spawner.caveParralaxItems = new List<Object> { Prefab("CaveLeft", typeof(Parralax)), Prefab("CaveRight", typeof(Parralax)), Prefab("CaveMiddle", typeof(Parralax)) };
		Fill(spawner);
		// The mother worm waits above the screen, out of the level, which it chases; its bite reaches 230 down from it.
		MotherWorm mother = Go("MotherWorm", null, typeof(MotherWorm), typeof(BoxCollider)).GetComponent<MotherWorm>();
		mother.transform.position = new Vector3(0f, 400f, 0f);
		mother.GetComponent<BoxCollider>().size = new Vector3(60f, 460f, 20f);
		mother.lavaParticle = Prefab("lavaParticle", typeof(ParticleEmitter));
		Fill(mother);
		// Its head bites for a second, then holds on while it lifts the digger off.
		mother.headAnimation.AddClip(new AnimationClip { name = "mwormhead_eat", length = 1f }, "mwormhead_eat");

		foreach (Type t in new[] { typeof(MenuEnvironment), typeof(StartupGraphics), typeof(Minigame), typeof(Notification), typeof(ZigzagCollider) })
			Fill(Go(t.Name, null, t).GetComponent(t));
		GameObject consumables = Go("StartupConsumables", null);
		consumables.transform.position = UI;
		Fill(consumables.AddComponent<StartupConsumables>());
		Go("ZigzagArrows", level.transform, typeof(Sprite), typeof(ZigzagArrows));
		Go("SparkleParticle", null, typeof(ParticleEmitter), typeof(SparkleParticle));
		Go("text", Go("SecondCollectedSprite", null, typeof(SecondCollectedSprite)).transform, typeof(TextSprite));

		// The pools: a seed object with init set fills each from its prefab.
		Pool(typeof(Obstacle), 10, typeof(BoxCollider), typeof(PackedSprite));
		Pool(typeof(DigHole), 60, typeof(PackedSprite));
		foreach (Type t in new[] { typeof(Pickup), typeof(HeartPickup), typeof(Booster), typeof(Bullet), typeof(SideMountain), typeof(RailObstacle),
			typeof(TrackSection), typeof(BouncyIcon) })
			Pool(t, 10, typeof(SphereCollider), typeof(PackedSprite));
		Seed(typeof(FloatingText), 5, Engine.Prefab(() => {
			GameObject go = Go("FloatingText", null, typeof(FloatingText));
			Go("text", go.transform, typeof(TextSprite));
			return go;
		}));
		GoldCluster clusters = Go("GoldCluster pool", null, typeof(GoldCluster)).GetComponent<GoldCluster>();
		clusters.init = true;
		clusters.prefabs = new Object[] { Shape("line", 0, 20, 40, 60), Shape("pair", 0, 30) };
		Type[] cog = { typeof(PackedSprite), typeof(TronTrail), typeof(SphereCollider), typeof(SecondsCog) };
		SecondsCog seed = Go("SecondsCog pool", null, cog).GetComponent<SecondsCog>();
		seed.init = true;
		Fill(seed);
		Resources.Register("Prefabs/SecondsCog", Prefab("SecondsCog", cog));
		Resources.Register("Prefabs/Railgun", Prefab("Railgun", typeof(Railgun)));
		Resources.Register("Prefabs/RailgunHit", Prefab("RailgunHit", typeof(PackedSprite)));
		Resources.Register("Prefabs/goldParticles", Prefab("goldParticles", typeof(ParticleEmitter)));
		foreach (string clip in new[] { "SFX/New_17_October/GD_firetrap-break2", "Sfx/Effects/GD_gold3", "Sfx/Effects/laserSound",
			"Sfx/New_17_October/GD_lifeheart2", "Sfx/New_17_October/GD_worm-death2", "Sfx/New_17_October/GD_worm" })
			Resources.Register(clip, new AudioClip { name = clip });
	}

	// A screen of the UI, its buttons on a grid of 4 x 9 slots, shown or hidden a frame late, once its children have started.
	// The array field named first is made before the screen, so its items start first; a child component gets its own object.
	static T Menu<T>(bool activateOnStart = false, string first = null, Type child = null) where T : UIScreen
	{
		slot = 0;
		object made = first == null ? null : Make(typeof(T).GetField(first).FieldType, first, null, 0);
		T screen = Go(typeof(T).Name, null, typeof(T)).GetComponent<T>();
		screen.transform.position = UI;
		if (made != null)
		{
			foreach (Component e in (IEnumerable)made) e.transform.parent = screen.transform;
			typeof(T).GetField(first).SetValue(screen, made);
		}
		screen.ActivateOnStart = activateOnStart;
		screen.framesToWait = 1;
		Fill(screen);
		if (child != null) Fill(Go(child.Name, screen.transform, child).GetComponent(child));
		slot = 36;
		return screen;
	}

	static SphereCollider Attach(SphereCollider c, Transform to, float radius)
	{
		c.transform.parent = to;
		c.transform.localPosition = Vector3.zero;
		c.radius = radius;
		return c;
	}

	static void Pool(Type type, int size, params Type[] with)
	{
		Seed(type, size, Prefab(type.Name, new List<Type>(with) { type }.ToArray()));
	}

	// A pool's seed object with init set, below the screen until it goes; its prefab an asset.
	static void Seed(Type type, int size, GameObject prefab)
	{
		Component c = Go(type.Name + " pool", null, type).GetComponent(type);
		c.transform.position = new Vector3(-5000f - 1000f * seeds++, -5000f, 0f);
		type.GetField(type.GetField("selfInit") != null ? "selfInit" : "init").SetValue(c, true);
		type.GetField(type.GetField("pickupPrefab") != null ? "pickupPrefab" : "prefab").SetValue(c, prefab);
		if (type.GetField("poolSize") != null) type.GetField("poolSize").SetValue(c, size);
		Fill(c);
	}

	static GameObject Prefab(string name, params Type[] with)
	{
		return Engine.Prefab(() => {
			GameObject go = Go(name, null, with);
			foreach (Type w in with) Fill(go.GetComponent(w));
			return go;
		});
	}

	// A ground layer is a 10 x 10 plane, its collider flat, on layer 11, where the digger's rays find it.
	static GameObject Dress(GroundLayer layer, LayerType type)
	{
		layer.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);
		layer.gameObject.layer = 11;
		layer.type = type;
		return layer.gameObject;
	}

	// A gold cluster shape: its children mark the nuggets.
	static Object Shape(string name, params float[] ys)
	{
		return Engine.Prefab(() => {
			GameObject go = Go(name, null, typeof(GoldCluster));
			foreach (float y in ys) Go("mark", go.transform).transform.localPosition = new Vector3(0f, -y, 0f);
			return go;
		});
	}

	static GameObject Cam(string name, string tag, Vector3 position, params Type[] with)
	{
		GameObject go = Go(name, null, new List<Type>(with) { typeof(Camera) }.ToArray());
		go.tag = tag;
		go.transform.position = position - Vector3.forward * 100f;
		go.camera.orthographic = true;
		go.camera.orthographicSize = 150f;
		return go;
	}

	// A new object with a renderer of its own material, and the components given.
	static GameObject Go(string name, Transform parent, params Type[] with)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		Add(go, typeof(MeshRenderer));
		go.renderer.sharedMaterial = new Material();
		foreach (Type w in with) Add(go, w);
		return go;
	}

	// Things here are tens of units across; hit zones lie on layer 16, where bullets look.
	static Component Add(GameObject go, Type type)
	{
		Component c = go.AddComponent(type);
		if (c is Destructible) go.layer = 16;
		if (c is SphereCollider) ((SphereCollider)c).radius = 10f;
		if (c is BoxCollider) ((BoxCollider)c).size = new Vector3(20f, 20f, 20f);
		if (c is SpriteRoot) ((SpriteRoot)c).SetSize(40f, 24f);
		if (c is PackedSprite)
		{
			((PackedSprite)c).animations = anims;
			go.AddComponent<Animation>();
		}
		if (c is HudElement && slot < 36)
		{
			go.transform.position = UI + new Vector3(-75f + 50f * (slot % 4), 120f - 30f * (slot / 4), 0f);
			slot++;
		}
		return c;
	}

	// Sets each empty public reference of a game component as the scene does: to the owner above it (a back reference),
	// or to a new child object holding what the field asks for.
	static void Fill(Component c, int depth = 0)
	{
		for (Type t = c.GetType(); t.Assembly == typeof(Player).Assembly && !typeof(SpriteRoot).IsAssignableFrom(t); t = t.BaseType)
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
		string field = name.Substring(name.LastIndexOf('.') + 1).TrimEnd("0123456789".ToCharArray()), key = Last2(name), n;
		Type e = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		if (e != null)
		{
			int count;
			if (!lengths.TryGetValue(field, out count)) count = 4;
			IList list = type.IsArray ? Array.CreateInstance(e, count) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < count; i++)
			{
				object item = Make(e, name + i, parent, depth);
				if (item == null) return null;
				if (type.IsArray) list[i] = item; else list.Add(item);
			}
			return list;
		}
		Type[] with;
		if (!holds.TryGetValue(field, out with) && !holds.TryGetValue(key, out with)) with = new Type[0];
		if (names.TryGetValue(field, out n)) name = n;
		if (type == typeof(GameObject)) return Go(name, parent, with);
		if (type == typeof(Transform)) return Go(name, parent, with).transform;
		if (type == typeof(Renderer)) return Go(name, parent).renderer;
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth < 3)
		{
			Component c = Add(Go(name, parent), field == "options" ? typeof(OptionsCollapsable) : type);
			foreach (Type w in with) Fill(Add(c.gameObject, w));
			int layer;
			if (layers.TryGetValue(field, out layer) || layers.TryGetValue(key, out layer)) c.gameObject.layer = layer;
			if (type.Assembly == typeof(Player).Assembly) Fill(c, depth + 1);
			return c;
		}
		if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject))
			return Activator.CreateInstance(type);
		return null;
	}

	// "icons0.icon" gives "icons.icon": the owning field and the field.
	static string Last2(string name)
	{
		string[] parts = name.Split('.');
		return parts.Length < 2 ? name : parts[parts.Length - 2].TrimEnd("0123456789".ToCharArray()) + "." + parts[parts.Length - 1];
	}

	static UVAnimation[] Anims(string names)
	{
		List<UVAnimation> list = new List<UVAnimation>();
		foreach (string n in names.Split(' ')) list.Add(new UVAnimation { name = n, frameCount = 6 });
		while (list.Count < 40) list.Add(new UVAnimation { name = "frame" + list.Count, frameCount = 6 });
		return list.ToArray();
	}
}
