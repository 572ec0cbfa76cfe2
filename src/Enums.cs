/// <summary>
/// Declares the program's shared enumerations, each member with an explicit integer value, so
/// reordering the declarations would not change any number. Several end in a count member equal to
/// the number of real members before it: NUM_CATEGORIES, NUM_WAGONS, NUM_LAYERS, AMOUNT and
/// NUM_TYPES. Two use -1 for an absent value: Upgrade.NONE and StorePurchase.INVALID. Member names
/// such as LEFT or TOP repeat across enums, which C# allows because each enum scopes its own names.
/// MaterialIndex runs without gaps from 0 to 43.
/// </summary>
public enum MaterialIndex  {
	LOADSCREEN = 0, LEADER = 1, BASEPROPS = 2, BASEPROPS_DOUBLE = 3, BASEPROPS_ADDITIVE = 4, BLACKBARS = 5, CHARACTER_BLONDE = 6, CHARACTER_REDHEAD = 7, 
	CHARACTER_RICHDUDE = 8, CHARACTER_FACES = 9, CHARACTER_SELECT = 10, CHARACTER_SELECT_ADDITIVE = 11, DRILL_PARTICLES = 12, ENEMIES = 13, 
	ENVIRONMENT = 14, FONT_SPRITE = 15, UI_INGAME = 16, UI_MAINPAGE = 17, MOTHER_WORM = 18, OBJECTIVE_ICONS = 19, SHOP_BG = 20, SHOP_UI = 21, 
	SHOP_ICONS = 22, SHOP_ICONS_DOUBLE = 23, SHOP_KADER = 24, SIDE_MOUNTAINS = 25, SPECIAL_PICKUP = 26, VEHICLES = 27, VEHICLES_COLORIZED = 28, 
	MENU_ENVIRONMENT = 29, MENU_BG = 30, MENU_TREES1 = 31, MENU_TREES2 = 32, CAVE = 33, DIRT = 34, DIRT_SCREENMAPPED = 35, MINIGAME = 36, 
	MINIGAME_TEXT = 37, SCORE_SCREEN = 38, MAGNET_ANIMATION = 39, LOGO_SPRITE = 40, WATERMERK = 41, WORM_WARNING = 42, CHARACTER_FACES_DOUBLE = 43, 
}

/// <summary>
/// The numbering follows no spatial order: TOPLEFT is 0, TOPRIGHT is 5 and NONE is 9, after the
/// eight real positions.
/// </summary>
public enum ScreenPosition  {
	TOPLEFT =  0, CENTER = 1, BOTTOMLEFT = 2, LEFT = 3, RIGHT = 4, TOPRIGHT = 5, BOTTOMRIGHT = 6, BOTTOM = 7, 
	TOP = 8, NONE = 9, 
}
public enum ItemCategory  {
	WAGONS =  0, DRILLS = 1, GOLD = 2, UTILITY = 3, DIGGERS = 4, UPGRADE = 5,
	/// <summary>
	/// NUM_CATEGORIES is 6, the count of WAGONS (0) through UPGRADE (5), and is not a category
	/// itself.
	/// </summary>
	NUM_CATEGORIES = 6,
}
/// <summary>
/// Holds 37 achievements numbered 0 to 36 with no gaps and no count member.
/// </summary>
public enum GDAchievement  {
	TOTAL_200KM =  0, TOTAL_42KM = 1, RUN_3000M = 2, RAINBOW_RIDE = 3, DONT_TOUCH = 4, BUY_WAGON = 5, WAGON_COLLECTOR = 6, CALDWELL = 7, 
	BAMBI = 8, BIG_SPENDER = 9, BLIND_FAITH = 10, GOLD_RUSH = 11, DIAMONDS = 12, DIAMOND_HEART = 13, ROCK_STAR = 14, GOLD_BENEFIT = 15, NOT_TASTY = 16, 
	ROLLERCOASTER = 17, PLAY_HOUR = 18, SWITCHING_RAILS = 19, ON_THE_RAILS = 20, DONT_HIT_LAVA = 21, BUMP_ROCKS = 22, THROUGH_LAVA = 23, HELL = 24, 
	NUMBER7 = 25, SHOOT_WORMS = 26, DESTROY_FLAME_PILLARS = 27, MOTHERWORM_ESCAPE = 28, MOTHERWORM_BITE = 29, RUN_500G = 30, RUN_1000G = 31, LOSE_WAGON_NEAR_POWERUP = 32, 
	TOTAL_100K_GOLD = 33, PLAY_25 = 34, PLAY_100 = 35, PLAY_250 = 36,
}
public enum WormSpawnPoint  {
	TOP =  0, BOTTOM = 1,
}
public enum TrackPiece  {
	TRIPLE =  0, MIDDLE_RIGHT = 1, LEFT_RIGHT = 2, LEFT_MIDDLE = 3, RIGHT = 4, MIDDLE = 5, LEFT = 6,
}
public enum FontStyle  {
	GAME =  0, SHOP = 1, SCORE = 2, MINIGAME = 3,
}
public enum MountainType  {
	LEFT =  0, LEFT_BIG = 1, RIGHT = 2, RIGHT_BIG = 3, CENTER = 4,
}
public enum Direction  {
	UP =  0, DOWN = 1, LEFT = 2, RIGHT = 3,
}
public enum Side  {
	LEFT =  0, RIGHT = 1, NONE = 2,
}
public enum Alignment  {
	LEFT =  0, RIGHT = 1, CENTER = 2,
}
public enum WagonType  {
	NORMAL =  0, SAIYAN = 1, SCRAPTANK = 2, CHARIOT = 3, CLOCK = 4, RAINBOW = 5, DEATH = 6, HOEFIJZER = 7, KEG = 8, MAGMA = 9, NEMO = 10, SHERRIF = 11, TIME = 12, BURGER = 13, MECH = 14, WORM = 15,
	/// <summary>
	/// NUM_WAGONS is 16, one past WORM (15), so it equals the number of wagon types.
	/// </summary>
	NUM_WAGONS = 16,
}
public enum GameMode  {
	NORMAL =  0, PRE_RAILCARTS = 1, RAILCARTS = 2, QUICKSWAP = 3, LAVAPATH = 4, MOTHERWORM = 5, IDLE = 6,
}
public enum ObjectiveScreenMode  {
	OBJECTIVE =  0, PAUSE = 1, END_OF_RUN = 2,
}
public enum GState  {
	CHARACTER_SELECT =  0, STARTUP = 1, PLAY = 2, START_MENU = 3, MINIGAME = 4, CREDITS = 5,
}
public enum LayerType  {
	DIRT =  0, CAVE = 1, LAVA = 2, ROCK = 3,
	/// <summary>
	/// NUM_LAYERS is 4, one past ROCK (3).
	/// </summary>
	NUM_LAYERS = 4,
}
public enum Upgrade  {
	/// <summary>
	/// NONE is -1, outside the 0-based range that AFTERBURNER through TIME_ATTRACTOR occupy (0 to
	/// 8).
	/// </summary>
	NONE =  -1, AFTERBURNER = 0, ADAMANTITE_DRILL = 1, AUTO_RAILGUN = 2, CARBON_HULL = 3, ESCAPE_POD = 4, SHIELD_GENERATOR = 5, WORM_REPELLOR = 6, RECYCLE_BIN = 7, TIME_ATTRACTOR = 8,
	/// <summary>
	/// AMOUNT is 9, the number of real upgrades, not counting NONE.
	/// </summary>
	AMOUNT = 9,
}
public enum Character  {
	BLONDE =  0, REDHEAD = 1, RICHDUDE = 2,
}
public enum SpawnMode  {
	OBSTACLE =  0, GOLD = 1, ROCK = 2, IDLE = 3,
}
public enum SpecialMode  {
	RAILCARTS =  0, LAVA = 1, MOTHERWORM = 2,
}
public enum ObjectiveType  {
	CART =  0, DRILL = 1, FLAME = 2, GOLD = 3, LAVA = 4, UPGRADE = 5, NOSTEER = 6, PILOT = 7, RES = 8, SWITCH = 9, WORM = 10, LAYER = 11, MOTHERWORM = 12, SECONDS = 13, DISTANCE = 14, COMPLETE_WITHOUT = 15, WORM_DESTROY = 16, FLAME_NEARMISS = 17, WORM_NEARMISS = 18, 
	MOTHERWORM_NEARMISS = 19, FLAME_ZIGZAG = 20,
	/// <summary>
	/// NUM_TYPES is 21, one past FLAME_ZIGZAG (20).
	/// </summary>
	NUM_TYPES = 21,
}
public enum StorePurchase  {
	/// <summary>
	/// INVALID is declared last but is -1, because explicit values ignore declaration order;
	/// GOLD_DOUBLER (6) follows the six gold entries 0 to 5.
	/// </summary>
	GOLD_1 =  0, GOLD_2 = 1, GOLD_3 = 2, GOLD_4 = 3, GOLD_5 = 4, GOLD_6 = 5, GOLD_DOUBLER = 6, INVALID = -1,
}
public enum AndroidStore  {
	GOOGLE_PLAY =  0, AMAZON = 1,
}
