// The level scenes and their prefabs: the level system, the player with its weapons and inputs,
// the camera, the backdrop, the borders, the level's GUI and every prefab its song recycles.
// World units are screen pixels: the camera looks down on the XZ plane with its centre at the
// middle of the 768 x 1024 screen.
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Register maps each level name to Level, and Level builds the whole scene when the engine loads
/// it. The static tables below decide which prefabs, weapons and bosses that scene gets.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Layer indices. Each one is the position of its name in the array that LayerSettings copies
	/// into the layer names, so Dead is 8 and DeathBall is 16.
	/// </summary>
	const int Dead = 8, Enemy = 9, EnemyBullet = 10, PlayerBullet = 11, Powerup = 12, Player = 13, Gui = 14, Sticky = 15, DeathBall = 16;

	/// <summary>The layer names and which layers touch, as the project's settings hold them.</summary>
	public static void LayerSettings()
	{
		// The 18 entries fill layers 0 to 17 in order. The empty strings keep unnamed slots so
		// that later names land on the indices the constants expect.
		string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Dead", "Enemy", "EnemyBullet", "PlayerBullet", "Powerup", "Player", "GUI", "StickyBullet", "DeathBall", "Stalker_Enemy" };
		names.CopyTo(LayerMask.layerNames, 0);
		// Pairs of layers that still collide. Any pair missing from this table never touches, so a
		// new layer must be added here as well as to the constants.
		int[,] touching = { { 0, EnemyBullet }, { 0, PlayerBullet }, { 0, Powerup }, { 0, Sticky }, { 0, DeathBall },
			{ Enemy, Enemy }, { Enemy, PlayerBullet }, { Enemy, Player }, { Enemy, Sticky }, { Enemy, DeathBall }, { EnemyBullet, PlayerBullet },
			{ EnemyBullet, Player }, { EnemyBullet, Sticky }, { PlayerBullet, Sticky }, { Player, Powerup }, { Player, Sticky }, { Player, DeathBall } };
		// Every pair of the 32 layers is switched off first and the listed pairs are switched back
		// on afterwards. Reversing the two loops would leave every layer ignoring every other.
		for (int a = 0; a < 32; a++)
			for (int b = 0; b < 32; b++)
				Physics.IgnoreLayerCollision(a, b, true);
		// GetLength(0) is the number of pairs, 17 here. A pair enables both directions, since the
		// engine's collision matrix is symmetric.
		for (int i = 0; i < touching.GetLength(0); i++)
			Physics.IgnoreLayerCollision(touching[i, 0], touching[i, 1], false);
	}

	/// <summary>What one level holds: its enemies, shots, pickups, the ship's weapons and single-use items.</summary>
	class Spec
	{
		/// <summary>
		/// Per-level prefab and weapon names. Level indexes weapons and weaponKinds together, so
		/// the two arrays must have the same length and order.
		/// </summary>
		public string[] enemies, bullets, pickups, weapons;
		/// <summary>
		/// items holds single-use item scripts and is empty on every level but TSG_3.
		/// </summary>
		public System.Type[] weaponKinds, items;
		/// <summary>
		/// Defaults to an empty array so that a spec without bosses skips the boss prefabs and the
		/// boss explosion.
		/// </summary>
		public BossSpec[] bosses = new BossSpec[0];
	}

	/// <summary>A boss: its tag, its script, the limbs its script looks for, whether a wind-down follows its death.</summary>
	class BossSpec
	{
		/// <summary>
		/// Used both as the prefab's name and as its tag, and as the prefix of the boss's sprite
		/// paths.
		/// </summary>
		public string tag;
		public System.Type kind;
		/// <summary>
		/// Each limb name becomes a child object, and its words decide where the limb sits (see
		/// BossPrefab). Empty means the body itself carries the sprite and collider.
		/// </summary>
		public string[] limbs = new string[0];
		/// <summary>
		/// Copied onto the boss script's windDownPhaseFollows. Only the mid-bosses set it.
		/// </summary>
		public bool windDown;
	}

	/// <summary>
	/// Shared by the TSG_1 final boss. Also the order in which BossPrefab creates the child limbs.
	/// </summary>
	static readonly string[] devilLimbs = { "Head", "Left Wing", "Right Wing", "Left Motor", "Right Motor" };

	/// <summary>The leaderboard of each level, as the scoreboard knows them.</summary>
	static readonly Dictionary<string, string> leaderboards = new Dictionary<string, string> {
		{ "TSG_1", "973586" }, { "TSG_2", "973866" }, { "TSG_3", "1033027" }, { "TSG_4", "1043437" } };

	/// <summary>
	/// Keyed by scene name. Level looks up only the four names that Register passes in, so an
	/// unregistered name throws KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, Spec> specs = new Dictionary<string, Spec> {
		{ "TSG_1", new Spec { enemies = new[] { "enemyA", "enemyB", "enemyC" }, bullets = new[] { "bulletA", "bulletE", "bulletD", "bulletS" },
			pickups = new[] { "health_pickup", "weapon_seeker", "weapon_pulse" }, weapons = new[] { "gatling", "seeker", "pulse" },
			weaponKinds = new[] { typeof(GatlingBehavior), typeof(SeekerBehavior), typeof(PulseGunBehavior) }, items = new System.Type[0],
			bosses = new[] { new BossSpec { tag = "bossPiano", kind = typeof(PianoMidBossBehavior), windDown = true },
				new BossSpec { tag = "bossGuitarDevil", kind = typeof(GuitarDevilBossBehavior), limbs = devilLimbs } } } },
		{ "TSG_2", new Spec { enemies = new[] { "enemyD", "enemyE", "enemyA", "enemyC" }, bullets = new[] { "bulletR", "bulletL", "bulletV", "bulletA", "bulletS", "bulletD" },
			pickups = new[] { "health_pickup", "weapon_lightning", "weapon_vortex" }, weapons = new[] { "raven", "lightning", "vortex" },
			weaponKinds = new[] { typeof(RavenGunBehavior), typeof(LightningGunBehavior), typeof(VortexGunBehavior) }, items = new System.Type[0],
			bosses = new[] { new BossSpec { tag = "bossGhost", kind = typeof(GhostMidBossBehavior), windDown = true },
				new BossSpec { tag = "bossAlienChoir", kind = typeof(AlienChoirBossBehavior), limbs = new[] { "Head", "Cannon", "Left Wing", "Right Wing", "Left Motor", "Right Motor" } } } } },
		{ "TSG_3", new Spec { enemies = new[] { "enemyA", "enemyB", "enemyC_2", "enemyE_2" }, bullets = new[] { "bulletA", "bulletR" },
			pickups = new[] { "single_heatLamp", "single_pumpkin", "health_pickup" }, weapons = new[] { "gatling", "raven" },
			weaponKinds = new[] { typeof(GatlingBehavior), typeof(RavenGunBehavior) }, items = new[] { typeof(HeatLampBehavior), typeof(PumpkinCatapultBehavior) },
			bosses = new[] { new BossSpec { tag = "bossSuccubus", kind = typeof(SuccubusMidBossBehavior), windDown = true },
				new BossSpec { tag = "bossVampOrgan", kind = typeof(VampOrganBossBehavior), limbs = new[] { "Head", "Left Hand", "Right Hand", "Left Pipe", "Right Pipe" } } } } },
		{ "TSG_4", new Spec { enemies = new[] { "enemyD", "enemyE", "enemyB_3", "enemyC_2", "enemyE_2" }, bullets = new[] { "bulletA", "bulletSnow", "bulletE", "bulletO" },
			pickups = new[] { "health_pickup", "weapon_seeker" }, weapons = new[] { "snowball", "seeker" },
			weaponKinds = new[] { typeof(SnowballLauncherBehavior), typeof(SeekerBehavior) }, items = new System.Type[0],
			bosses = new[] { new BossSpec { tag = "bossFrost", kind = typeof(FrostMidBossBehavior), windDown = true },
				new BossSpec { tag = "bossJackFrost", kind = typeof(JackFrostBossBehavior), limbs = new[] { "Head", "Left Hand", "Right Hand", "Left Leg", "Right Leg" } } } } },
	};

	public static void Register()
	{
		// Layers are set before any scene is registered, so every level's colliders already run
		// under this matrix.
		LayerSettings();
		Engine.RegisterScene("TSG_1", () => Level("TSG_1"));
		Engine.RegisterScene("TSG_2", () => Level("TSG_2"));
		// The paid levels exist only in their scene packages: loadable once downloaded.
		Engine.RegisterBundleScene("TSG_3", () => Level("TSG_3"));
		Engine.RegisterBundleScene("TSG_4", () => Level("TSG_4"));
	}

	// A free level's text is in Resources; a paid one's in its downloaded scene package.
	static TextAsset LevelText(string level, string folder, string kind)
	{
		// Resources is tried first. For TSG_1 and TSG_2 this succeeds, and the downloaded package
		// is never touched.
		TextAsset text = Scenes.Load<TextAsset>(folder + "/" + level);
		// Returns the Resources asset when found. When there is no DlcManager or no chosen
		// package, it also returns that result, which is null.
		if (text != null || DlcManager.instance == null || DlcManager.instance.chosenLevel_SceneBundle == null) return text;
		// Scans every asset in the chosen package for one named level + kind. For example, level
		// "TSG_3" with kind "Sheet" looks for "TSG_3Sheet".
		foreach (Object asset in DlcManager.instance.chosenLevel_SceneBundle.LoadAll())
			if (asset.name == level + kind) return (TextAsset)asset;
		// Null when the package holds no matching asset. Callers such as Animations then fail on
		// sheet.text.
		return null;
	}

	static void Level(string level)
	{
		// Scenes.MainCamera and the objects below are created in the scene being loaded.
		Spec spec = specs[level];
		GameObject cam = Scenes.MainCamera();
		// x 384 and z 512 are the middle of the 768 by 1024 field. An orthographic size of 512 is
		// half the field's height, so the camera frames the field exactly.
		cam.transform.position = new Vector3(384, 500, 512);
		cam.camera.orthographicSize = 512;
		// The GUI camera shares the main camera's position and size. Rotating it 90 degrees about
		// X makes it look straight down onto the XZ plane.
		GameObject guiCam = Scenes.Obj("GUI Camera", 384, 500, 512);
		guiCam.tag = "GUICamera";
		guiCam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Scenes.Add<Camera>(guiCam).orthographicSize = 512;

		// A free level's sheet comes from Sprites/TSG_1, while a paid level's comes from the
		// package asset TSG_3Sheet or TSG_4Sheet.
		TextAsset sheet = LevelText(level, "Sprites", "Sheet");
		TextAsset guiSheet = Scenes.Load<TextAsset>("Sprites/GUI");
		// Two sprite managers, for the level sheet and the GUI sheet. They are handed to the
		// system at the same indices as their sheets, so spriteManagers[i] goes with
		// spriteSheets[i].
		SpriteManager sprites = SheetManager("Sprites");
		SpriteManager guiSprites = SheetManager("GUI Sprites");

		GameObject systemObject = Scenes.Obj("TSGSystem");
		TSGSystem system = Scenes.Add<TSGSystem>(systemObject);
		// The song XML is looked up the same way as the sheet, with "Song" as the package suffix.
		system.songXML = LevelText(level, "Songs", "Song");
		system.spriteManagers = new[] { sprites, guiSprites };
		system.spriteSheets = new[] { sheet, guiSheet };

		List<GameObject> prefabs = new List<GameObject>();
		// Each enemy drops the pickup at its index, wrapping around. For TSG_4's five enemies and
		// two pickups, i = 0..4 picks health, seeker, health, seeker, health. pickups must not be
		// empty, or the modulo divides by zero.
		for (int i = 0; i < spec.enemies.Length; i++) prefabs.Add(EnemyPrefab(sheet, spec.enemies[i], spec.pickups[i % spec.pickups.Length]));
		foreach (string bullet in spec.bullets) prefabs.Add(BulletPrefab(sheet, bullet));
		foreach (string pickup in spec.pickups) prefabs.Add(PickupPrefab(sheet, pickup));
		// Only TSG_3 has items, so only it gets the shield, countdown and pumpkin prefabs.
		if (spec.items.Length > 0) prefabs.AddRange(ItemPrefabs(sheet));
		// Every spec has bosses, so in practice each level gets the boss explosion. With a radius
		// of 0 it has no collider.
		if (spec.bosses.Length > 0) prefabs.Add(Entity(sheet, "bossExplosion", "bossExplosion", Dead, typeof(ExplosionBehavior), 0));
		if (level == "TSG_3")
			foreach (string teleport in new[] { "teleport", "teleportBack" }) prefabs.Add(Entity(sheet, teleport, teleport, Dead, typeof(ExplosionBehavior), 0));
		// TSG_4's song uses sprite text, so its font asset and glyph prefab are added only there.
		if (level == "TSG_4") prefabs.Add(SpriteText(LevelText(level, "Fonts", "Font")));
		foreach (BossSpec boss in spec.bosses) prefabs.Add(BossPrefab(sheet, boss));
		prefabs.Add(Entity(sheet, "explosion", "explosion", Dead, typeof(ExplosionBehavior), 0));
		foreach (string obstacle in new[] { "obstacleSmall", "obstacleMed", "obstacleLg" })
		{
			// Three obstacle sizes share one script and differ in collider radius (20, 34, 50) and
			// in health (3, 6, 10 in the next line).
			GameObject o = Entity(sheet, obstacle, obstacle, Enemy, typeof(ObstacleBehavior), obstacle == "obstacleSmall" ? 20 : obstacle == "obstacleMed" ? 34 : 50);
			o.GetComponent<ObstacleBehavior>().maxHealth = obstacle == "obstacleSmall" ? 3 : obstacle == "obstacleMed" ? 6 : 10;
			prefabs.Add(o);
		}
		// The system receives one flat array in this build order: enemies, bullets, pickups,
		// items, effects, glyph, bosses, explosion, obstacles.
		system.prefabs = prefabs.ToArray();

		// The player and its weapons.
		GameObject ship = Scenes.Obj("Player", 384, 0, 150);
		// The lowercase "player" tag and the Player layer put the ship in the collision pairs
		// listed in LayerSettings.
		ship.tag = "player";
		ship.layer = Player;
		Animations(ship, sheet, "player");
		// The ship's trigger radius is 18, against 26 for enemies and 8 for shots.
		Collider(ship, 18);
		PlayerBehavior player = Scenes.Add<PlayerBehavior>(ship);
		player.maxHealth = 100;
		// Each weapon kind is added as its own component and switched to its named behaviour. For
		// TSG_2 the kinds are raven, lightning and vortex, in the same order as the weapons array.
		for (int i = 0; i < spec.weapons.Length; i++)
			((WeaponBehavior)ship.AddComponent(spec.weaponKinds[i])).ChangeBehavior(spec.weapons[i]);
		// The first weapon in the spec is the one the ship starts with. GetComponent(type) finds
		// it because each kind appears once per spec.
		player.curWeapon = (WeaponBehavior)ship.GetComponent(spec.weaponKinds[0]);
		foreach (System.Type item in spec.items)
			((SingleUseBehavior)ship.AddComponent(item)).behaviorName = item.Name.Replace("Behavior", "");
		system.playerBehavior = player;

		// The inputs: the mouse-dragged joystick (which also reads the axes), the touch screen and the tilt.
		GameObject stick = Scenes.Obj("Joystick", 110, 25, 110);
		// The joystick sits on the GUI layer, which collides with nothing in LayerSettings.
		stick.layer = Gui;
		GameSpriteGUI stickSprite = Scenes.Add<GameSpriteGUI>(stick);
		stickSprite.mySpriteManager = guiSprites;
		stickSprite.pathReference = new[] { "joystick/idle" };
		player.joystick = Scenes.Add<GUIJoystick>(stick);
		player.gyroscope = Scenes.Add<GyroscopeInput>(Scenes.Obj("Tilt Input"));
		// The tilt input object sits one unit below the origin on Z.
		player.gyroscope.transform.localPosition = new Vector3(0, 0, -1);

		// The GUI: score, kills, health, pause and resume, the weapon swap, the sticks.
		player.scoreText = Scenes.Text("Score", 0.03f, 0.98f, "").GetComponent<GUIText>();
		// Text positions are viewport fractions, so the three counters share the top row at 0.98
		// across the screen's width.
		player.killText = Scenes.Text("Kills", 0.4f, 0.98f, "").GetComponent<GUIText>();
		player.healthText = Scenes.Text("Health", 0.75f, 0.98f, "").GetComponent<GUIText>();
		// Each button sends its message to the given object: Pause and Resume go to the system,
		// and SwapWeapons goes to the ship.
		Button("Pause Button", 0.94f, 0.9f, "pause", systemObject, "Pause");
		Button("Swap Button", 0.9f, 0.1f, "swap", ship, "SwapWeapons");
		GameObject pause = Scenes.Obj("Pause Screen");
		Scenes.Text("Paused", 0.42f, 0.6f, "PAUSED", pause.transform);
		// Parenting the resume button to the pause screen means it is hidden and shown together
		// with that screen.
		Button("Resume Button", 0.5f, 0.5f, "resume", systemObject, "Resume").transform.parent = pause.transform;
		system.pauseScreen = pause;
		// The options on the pause screen: mute, and the tilt with its accelerometer prompt.
		MuteButton mute = Scenes.Add<MuteButton>(Texture("Mute Button", 0.35f, 0.35f, "notMuted"));
		mute.mutedTexture = Scenes.Load<Texture>("Gui/muted");
		mute.notMutedTexture = Scenes.Load<Texture>("Gui/notMuted");
		// An empty array, so the mute button starts with no audio sources of this scene to
		// control.
		mute.currentSceneAudios = new AudioSource[0];
		mute.transform.parent = pause.transform;
		GyroscopeButton tilt = Scenes.Add<GyroscopeButton>(Texture("Tilt Button", 0.65f, 0.35f, "tiltOff"));
		tilt.gyroscopeOnTex = Scenes.Load<Texture>("Gui/tiltOn");
		tilt.gyroscopeOffTex = Scenes.Load<Texture>("Gui/tiltOff");
		tilt.transform.parent = pause.transform;
		GameObject prompt = Scenes.Obj("Accelerometer Prompt", 0, 0, 10);
		Scenes.Text("Prompt Text", 0.2f, 0.75f, "Hold the device the way you play,\nthen press OK to set the tilt.", prompt.transform);
		GameObject tiltInput = player.gyroscope.gameObject;
		// OK and Cancel send the same message to the tilt input. They differ only in intVariable,
		// which is set to 1 on OK just below, while Cancel keeps its default.
		Button("Prompt OK", 0.35f, 0.65f, "ok", tiltInput, "ConfirmAccelerometerPrompt").transform.parent = prompt.transform;
		Button("Prompt Cancel", 0.65f, 0.65f, "cancel", tiltInput, "ConfirmAccelerometerPrompt").transform.parent = prompt.transform;
		// GameObject.Find sees only active objects. This lookup works because the prompt is
		// deactivated only after it, two lines down.
		GameObject.Find("Prompt OK").GetComponent<GuiButton>().intVariable = 1;
		system.accelerometerGUI = prompt;
		prompt.SetActiveRecursively(false);
		// Results builds the screen and its managers and also sets several system fields.
		system.resultsScreen = Results(system, level);
		GameGUIController sticks = Scenes.Add<GameGUIController>(Scenes.Obj("GUI Controller"));
		// Viewport 2,2 starts both sticks outside the visible 0 to 1 range until the controller
		// moves them.
		sticks.moveStick = Texture("Move Stick", 2, 2, "stick").transform;
		sticks.aimStick = Texture("Aim Stick", 2, 2, "stick").transform;
		// The swap button is found by name and is still active at this point.
		sticks.weaponSwap = GameObject.Find("Swap Button").transform;
		TouchScreenMovement touch = Scenes.Add<TouchScreenMovement>(Scenes.Obj("Touch Screen"));
		touch.playerBehavior = player;
		touch.pauseScreen = pause;
		// Found by name before the pause screen is deactivated further down. After that, Find
		// would return null here.
		touch.resumeButton = GameObject.Find("Resume Button").guiTexture;
		player.touchScreen = touch;
		// The pause and results screens are switched off only after every Find above has run.
		pause.SetActiveRecursively(false);
		system.resultsScreen.SetActiveRecursively(false);

		// The scrolling backdrop, the obstacles and the borders that take shots leaving the field.
		DuoTextureMover backdrop = Scenes.Add<DuoTextureMover>(Scenes.Obj("Backdrop"));
		// Backdrop A is scaled to the full 768 by 1024 field and sits at y -10, below every
		// sprite.
		backdrop.tex = Scenes.Obj("Backdrop A", 384, -10, 512);
		backdrop.tex.transform.localScale = new Vector3(768, 1, 1024);
		backdrop.tex2 = Scenes.Obj("Backdrop B", 384, -10, 512);
		ObstacleSpawner spawner = Scenes.Add<ObstacleSpawner>(Scenes.Obj("Obstacle Spawner"));
		// The spawner's interval bounds are 8 and 14.
		spawner.spawnIntervalLow = 8;
		spawner.spawnIntervalHigh = 14;
		// Each border is 120 px outside its screen edge and 60 deep. The top and bottom ones are
		// 1200 wide and the sides are 1400 long, so together they enclose the field with
		// overlapping corners.
		Border("Top Border", 384, 1024 + 120, 1200, 60);
		Border("Bottom Border", 384, -120, 1200, 60);
		Border("Left Border", -120, 512, 60, 1400);
		Border("Right Border", 768 + 120, 512, 60, 1400);
	}

	// The results: the player's score and kills, the rank, the top three, the arrow to the name,
	// the way back to the level select; the unlock strip, the score keepers and the leaderboard.
	static GameObject Results(TSGSystem system, string level)
	{
		// The screen sits at z 20, in front of the level's GUI elements.
		GameObject results = Scenes.Obj("Results Screen", 0, 0, 20);
		Transform t = results.transform;
		Scenes.Text("Song Over", 0.35f, 0.8f, "SONG OVER", t);
		HighScore high = Scenes.Add<HighScore>(results);
		Scenes.Text("Your Kills Label", 0.15f, 0.7f, "Kills", t);
		// Each label is a separate text object, and the manager receives only the value texts it
		// fills in.
		high.result_kills = Scenes.Text("Your Kills", 0.4f, 0.7f, "", t).guiText;
		Scenes.Text("Your Score Label", 0.15f, 0.65f, "Score", t);
		high.result_score = Scenes.Text("Your Score", 0.4f, 0.65f, "", t).guiText;
		high.result_rank = Scenes.Text("Your Rank", 0.65f, 0.675f, "", t).guiText;
		high.rankingSubHeader = Scenes.Text("Top Three", 0.15f, 0.55f, "Top three", t).guiText;
		high.rank_names = Scenes.Text("Top Names", 0.15f, 0.5f, "", t).guiText;
		high.rank_kills = Scenes.Text("Top Kills", 0.45f, 0.5f, "", t).guiText;
		high.rank_scores = Scenes.Text("Top Scores", 0.65f, 0.5f, "", t).guiText;
		system.highScore = high;
		// The enter-name text sits at the right of the top three with an arrow pointing at the
		// names.
		system.enterNameAlert = Scenes.Add<EnterNameAlert>(Scenes.Text("Enter Name", 0.83f, 0.288f, "<- your name", t));
		// A null messagee makes the button send LoadLevelWithSplash to itself, with "TSGLevels" as
		// its argument.
		Menus.Button("Continue Button", 0.5f, 0.15f, "ok", null, "LoadLevelWithSplash", "TSGLevels", t);
		Menus.Fader(null);

		GameObject strip = Scenes.Obj("Achievement Strip", 0, 0, 30);
		// A strip across the screen whose height the script draws out to 30 pixels.
		GameObject stripBack = Menus.Texture("Strip Background", 0.5f, 0.92f, 0, "panel", 768, 60, strip.transform);
		// Zero height and a zero inset start the strip invisible.
		stripBack.transform.localScale = new Vector3(1, 0, 1);
		stripBack.guiTexture.pixelInset = new Rect(0, 0, 0, 0);
		GameObject stripText = Scenes.Text("Strip Text", 0.1f, 0.92f, "", strip.transform);
		AchievementStrip achievement = Scenes.Add<AchievementStrip>(strip);
		// AchievementStrip's background and text fields are non-public, so they are set by
		// reflection. If either field name stops matching, GetField returns null and SetValue
		// throws.
		System.Reflection.BindingFlags field = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		typeof(AchievementStrip).GetField("background", field).SetValue(achievement, stripBack.guiTexture);
		typeof(AchievementStrip).GetField("text", field).SetValue(achievement, stripText.guiText);
		system.achievementGUI = strip;
		// The strip starts hidden, and the system holds it through achievementGUI.
		strip.SetActiveRecursively(false);

		Scenes.Add<SocialSharingManager>(Scenes.Obj("Social Sharing"));
		Scenes.Add<AchievementManager>(Scenes.Obj("Achievements"));
		system.localScores = Scenes.Add<LocalScoresManager>(Scenes.Obj("Local Scores"));
		Scenes.Add<OpenFeintController>(Scenes.Obj("OpenFeintController"));
		// The level's leaderboard id is looked up by scene name. An unlisted level throws here.
		system.leaderboardId = leaderboards[level];
		return results;
	}

	// A boss as its script looks it up: the body (a sprite and a collider unless it has limbs), the
	// HP bar with its bar, box and name, the push trigger, and the limbs by name, each with its
	// sprite, its collider pointing back at it, and two firing points.
	static GameObject BossPrefab(TextAsset sheet, BossSpec spec)
	{
		// The root is named and tagged after the boss and put on the Enemy layer, so player shots
		// and the ship hit it.
		GameObject root = Scenes.Obj(spec.tag);
		root.tag = spec.tag;
		root.layer = Enemy;
		// With no limbs, the whole body is one sprite with a radius-60 collider. A limbed boss
		// gets only its limbs' colliders plus the push trigger.
		if (spec.limbs.Length == 0)
		{
			Animations(root, sheet, spec.tag);
			Collider(root, 60);
		}
		// The boss script is added by type from the spec, so the boss settings below land on
		// whichever BossBehavior that is.
		BossBehavior boss = (BossBehavior)root.AddComponent(spec.kind);
		boss.maxHealth = 15;
		boss.pointsWorth = 1000;
		boss.windDownPhaseFollows = spec.windDown;

		// The HP bar is a child 130 px ahead on Z, so it moves with the boss. Its bar is 326 wide
		// and 2.5 deep.
		GameObject hp = Scenes.Obj("HP Bar", 0, 5, 130, root.transform);
		BossHP bar = Scenes.Add<BossHP>(hp);
		bar.bar = Scenes.Obj("Bar", 0, 15, 6, hp.transform);
		bar.bar.transform.localScale = new Vector3(326, 0, 2.5f);
		Scenes.Add<Renderer>(bar.bar);
		bar.box = Scenes.Obj("Box", 0, 14, 6, hp.transform);
		bar.text = Scenes.Add<TextMesh>(Scenes.Obj("Name", -150, 16, 20, hp.transform));
		boss.bossHPGUI = bar;

		// The push trigger has radius 90 on the Enemy layer, which touches the Player layer.
		GameObject push = Scenes.Obj("Push", 0, 0, 0, root.transform);
		push.layer = Enemy;
		Collider(push, 90);
		boss.bossPush = Scenes.Add<BossPush>(push);

		for (int i = 0; i < spec.limbs.Length; i++)
		{
			// A limb's name sets its placement: a Left or Right prefix gives side -1 or 1, and
			// anything else stays on the centre line.
			float side = spec.limbs[i].StartsWith("Left") ? -1 : spec.limbs[i].StartsWith("Right") ? 1 : 0;
			// Motors and legs sit 60 behind, the cannon 40 behind, and the rest level with the
			// root.
			float depth = spec.limbs[i].EndsWith("Motor") || spec.limbs[i].EndsWith("Leg") ? -60 : spec.limbs[i] == "Cannon" ? -40 : 0;
			// Wings spread 120 sideways and other side limbs 70. So "Left Wing" is at (-120, 1,
			// 0), "Right Motor" at (70, 1, -60) and "Cannon" at (0, 1, -40).
			GameObject limb = Scenes.Obj(spec.limbs[i], side * (spec.limbs[i].EndsWith("Wing") ? 120 : 70), 1, depth, root.transform);
			limb.layer = Enemy;
			// The sprite prefix is the tag, an underscore, then the limb name without spaces, for
			// example "bossGuitarDevil_LeftWing".
			Animations(limb, sheet, spec.tag + "_" + spec.limbs[i].Replace(" ", ""));
			BossLimbBehavior behavior = Scenes.Add<BossLimbBehavior>(limb);
			behavior.alive = true;
			// Heads take 15 hits and other limbs 10, the same 15 as the boss's own maxHealth.
			behavior.maxHealth = behavior.health = spec.limbs[i] == "Head" ? 15 : 10;
			// Two firing points 16 px either side of the limb and 30 px ahead.
			behavior.firingPoints = new[] { Scenes.Obj("Fire Left", -16, 0, -30, limb.transform), Scenes.Obj("Fire Right", 16, 0, -30, limb.transform) };
			Collider(limb, 40);
			Scenes.Add<Rigidbody>(limb);
			// The limb's reference component points back at its own limb behaviour.
			Scenes.Add<BossBodyReference>(limb).limb = behavior;
		}
		// Jack Frost's extra parts are added before Scenes.Prefab so the prefab includes them.
		if (spec.kind == typeof(JackFrostBossBehavior)) JackFrostParts((JackFrostBossBehavior)boss);
		return Scenes.Prefab(root);
	}

	// Jack Frost's limbs fly at the player on their own, and a sparkle swaps the player's weapons.
	static void JackFrostParts(JackFrostBossBehavior boss)
	{
		// Found by name among the root's children, which were built just before in BossPrefab.
		Transform head = boss.transform.Find("Head");
		foreach (Transform limb in boss.transform)
		{
			// Skips the HP bar and the push trigger, the only children without a limb script.
			if (limb.GetComponent<BossLimbBehavior>() == null) continue;
			JackFrostBossBodyCollideBehavior body = Scenes.Add<JackFrostBossBodyCollideBehavior>(limb.gameObject);
			body.thisLimb = limb;
			body.head = head;
			body.isLeft = limb.name.StartsWith("Left");
			// Each limb is wired to its matching field. Every name not listed above it, Right Hand
			// for this boss, lands in crightHand.
			if (limb.name == "Head") boss.chead = body;
			else if (limb.name == "Left Leg") boss.cleftLeg = body;
			else if (limb.name == "Left Hand") boss.cleftHand = body;
			else if (limb.name == "Right Leg") boss.crightLeg = body;
			else boss.crightHand = body;
		}
		// The switcher is a child particle emitter two units above the root.
		GameObject switcher = Scenes.Obj("Weapon Switcher", 0, 2, 0, boss.transform);
		Scenes.Add<ParticleEmitter>(switcher);
		boss.weaponSwitcher = switcher.transform;
	}

	// Sprite text: the font manager with its own sheet and the glyph each letter is recycled from.
	static GameObject SpriteText(TextAsset font)
	{
		// The font manager is a scene object, not a prefab, with its own sprite manager for the
		// font sheet.
		BitmapFontManager fonts = Scenes.Add<BitmapFontManager>(Scenes.Obj("Bitmap Fonts"));
		fonts.fontSpriteManager = SheetManager("Font Sprites");
		fonts.defaultFontData = font;
		GameObject glyph = Scenes.Obj("glyph");
		// Glyphs are tagged "glyph" so they can be recycled from the system's prefab array. They
		// sit on the GUI layer, which collides with nothing.
		glyph.tag = "glyph";
		glyph.layer = Gui;
		Scenes.Add<BitmapGlyph>(glyph);
		return Scenes.Prefab(glyph);
	}

	static SpriteManager SheetManager(string name)
	{
		LinkedSpriteManager manager = Scenes.Add<LinkedSpriteManager>(Scenes.Obj(name));
		// Every sheet manager is given an 8192-pixel sheet height.
		manager.sheetHeight = 8192;
		return manager;
	}

	// An AnimationReference per strip of the sheet under the sprite's name, as the prefab holds them.
	static void Animations(GameObject go, TextAsset sheet, string sprite)
	{
		// The whole sheet XML is parsed again on each call, once per prefab or limb.
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(sheet.text);
		foreach (XmlElement rect in doc.GetElementsByTagName("rect"))
		{
			string path = rect.GetAttribute("path");
			// Matching on sprite plus "/" keeps "enemyC" from picking up the strips of "enemyC_2".
			if (!path.StartsWith(sprite + "/")) continue;
			AnimationReference anim = Scenes.Add<AnimationReference>(go);
			// The part after the prefix names the animation. The path "player/idle" gives type
			// "idle".
			anim.type = path.Substring(sprite.Length + 1);
			anim.path = path;
			anim.rows = 1;
			// Strips are one row, so the frame count is also the column count. A missing frames
			// attribute is read as an empty string and makes int.Parse throw.
			anim.cols = anim.frames = int.Parse(rect.GetAttribute("frames"));
			// The invariant culture makes "12.5" parse the same on every device locale.
			anim.framerate = float.Parse(rect.GetAttribute("fps"), System.Globalization.CultureInfo.InvariantCulture);
			// Only the exact text "true" makes an animation loop.
			anim.looping = rect.GetAttribute("loop") == "true";
		}
	}

	static SphereCollider Collider(GameObject go, float radius)
	{
		SphereCollider c = Scenes.Add<SphereCollider>(go);
		// Every collider built here is a trigger, so contacts raise trigger events and nothing is
		// pushed physically.
		c.isTrigger = true;
		c.radius = radius;
		return c;
	}

	static GameObject Entity(TextAsset sheet, string sprite, string tag, int layer, System.Type behavior, float radius)
	{
		GameObject go = Scenes.Obj(tag);
		go.tag = tag;
		go.layer = layer;
		Animations(go, sheet, sprite);
		// A radius of 0 gives no collider, as used for the explosions and teleports.
		if (radius > 0) Collider(go, radius);
		go.AddComponent(behavior);
		// Returns the prefab made from the object. Callers reach the behaviour on it through
		// GetComponent.
		return Scenes.Prefab(go);
	}

	/// <summary>
	/// Only the five base enemies have a script entry. Suffixed tags reuse them through EnemyKind.
	/// </summary>
	static readonly Dictionary<string, System.Type> enemyKinds = new Dictionary<string, System.Type> {
		{ "enemyA", typeof(DartingEnemyBehavior) }, { "enemyB", typeof(SwoopingEnemyBehavior) }, { "enemyC", typeof(BlinkingEnemyBehavior) },
		{ "enemyD", typeof(StalkerEnemyBehavior) }, { "enemyE", typeof(WanderingEnemyBehavior) } };

	// The paid levels' minions are kinds of the first five under tags of their own.
	static System.Type EnemyKind(string tag) { return enemyKinds[tag.Split('_')[0]]; }

	static GameObject EnemyPrefab(TextAsset sheet, string tag, string pickup)
	{
		GameObject go = Entity(sheet, tag, tag, Enemy, EnemyKind(tag), 26);
		EnemyBehavior enemy = go.GetComponent<EnemyBehavior>();
		// Every enemy gets 3 health and 100 points, and drops its pickup half the time.
		enemy.maxHealth = 3;
		enemy.pointsWorth = 100;
		enemy.pickupTag = pickup;
		enemy.pickupChance = 0.5f;
		return go;
	}

	static readonly Dictionary<string, System.Type> bulletKinds = new Dictionary<string, System.Type> {
		{ "bulletA", typeof(BasicBulletBehavior) }, { "bulletR", typeof(BasicBulletBehavior) }, { "bulletE", typeof(HomingBulletBehavior) },
		{ "bulletD", typeof(PulseBulletBehavior) }, { "bulletS", typeof(StickyBulletBehavior) }, { "bulletL", typeof(ChainingBulletBehavior) },
		{ "bulletV", typeof(VortexBehavior) }, { "bulletSnow", typeof(SnowballBehavior) }, { "bulletO", typeof(BasicBulletBehavior) } };

	static GameObject BulletPrefab(TextAsset sheet, string tag)
	{
		// Every bullet tag in the specs must be a key here, or this lookup throws.
		System.Type kind = bulletKinds[tag];
		// Homing shots and vortices carry their colliders on child objects instead of the root.
		bool parts = kind == typeof(HomingBulletBehavior) || kind == typeof(VortexBehavior);
		GameObject go = Scenes.Obj(tag);
		go.tag = tag;
		// All these shots go on the PlayerBullet layer, which touches enemies, enemy shots and
		// sticky shots.
		go.layer = PlayerBullet;
		Animations(go, sheet, tag);
		if (!parts) Collider(go, 8);
		ProjectileBehavior bullet = (ProjectileBehavior)go.AddComponent(kind);
		bullet.damage = 1;
		// Chaining shots fly at 900, and every other kind starts at 500 before the cases below.
		bullet.speed = kind == typeof(ChainingBulletBehavior) ? 900 : 500;
		if (kind == typeof(HomingBulletBehavior))
		{
			HomingBulletBehavior homing = (HomingBulletBehavior)bullet;
			GameObject lockOn = Scenes.Obj("Lock", 0, 0, 0, go.transform);
			// The 300-radius lock-on area starts disabled. The separate radius-8 Hit child, tagged
			// bulletEColi, is what strikes.
			homing.lockCollide = Collider(lockOn, 300);
			homing.lockCollide.enabled = false;
			GameObject hit = Scenes.Obj("Hit", 0, 0, 0, go.transform);
			hit.tag = "bulletEColi";
			homing.childCollide = Collider(hit, 8);
			Scenes.Add<HomingBulletCollide>(hit);
		}
		else if (kind == typeof(VortexBehavior))
		{
			// A vortex is slow, at 250. It has a wide radius-60 absorb ring and a radius-14 core.
			bullet.speed = 250;
			GameObject absorb = Scenes.Obj("Absorb", 0, 0, 0, go.transform);
			Collider(absorb, 60);
			Scenes.Add<VortexAbsorb>(absorb);
			GameObject core = Scenes.Obj("Core", 0, 0, 0, go.transform);
			Collider(core, 14);
			Scenes.Add<VortexCollide>(core);
		}
		else if (kind == typeof(PulseBulletBehavior))
		{
			// Twice a shot's damage, so its fading damage turns shots back for most of its life, and
			// fast enough that the shortest pulse (0.75 s) still goes 900 px, from the ship to the top.
			bullet.damage = 2;
			// At 2400 px/s, 0.75 s covers 1800 px, above the 900 the comment above asks for.
			bullet.speed = 2400;
		}
		return Scenes.Prefab(go);
	}

	static GameObject PickupPrefab(TextAsset sheet, string tag)
	{
		// The tag sets the kind: "health_pickup" exactly, anything starting "weapon_", or
		// otherwise a single-use pickup.
		System.Type kind = tag == "health_pickup" ? typeof(HealthPickupBehavior) : tag.StartsWith("weapon_") ? typeof(WeaponPickupBehavior) : typeof(SingleUsePickupBehavior);
		GameObject go = Entity(sheet, tag, tag, Powerup, kind, 20);
		// "weapon_seeker" gives "seeker", the same name the ship's weapon was switched to in
		// Level.
		if (kind == typeof(WeaponPickupBehavior)) go.GetComponent<WeaponPickupBehavior>().weaponName = tag.Substring("weapon_".Length);
		// Only "single_heatLamp" maps to HeatLamp. Every other single-use tag becomes
		// PumpkinCatapult.
		if (kind == typeof(SingleUsePickupBehavior)) go.GetComponent<SingleUsePickupBehavior>().itemName = tag == "single_heatLamp" ? "HeatLamp" : "PumpkinCatapult";
		return go;
	}

	// The single-use items' parts: the heat lamp's shield, the catapult's countdown and pumpkin.
	static GameObject[] ItemPrefabs(TextAsset sheet)
	{
		// The shield is on the Player layer, so it touches what the ship touches.
		GameObject shield = Scenes.Obj("heatLampShield");
		shield.tag = "heatLampShield";
		shield.layer = Player;
		Scenes.Add<Renderer>(shield);
		ShieldBehavior behavior = Scenes.Add<ShieldBehavior>(shield);
		System.Reflection.BindingFlags field = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// The shield's settings are private fields set by name: half damage, a 10 timer, and every
		// projectile. A renamed field makes GetField return null and SetValue throw.
		typeof(ShieldBehavior).GetField("damageReductionPercent", field).SetValue(behavior, 0.5f);
		typeof(ShieldBehavior).GetField("durationTimer", field).SetValue(behavior, 10f);
		typeof(ShieldBehavior).GetField("projectilesToShield", field).SetValue(behavior, new[] { "ALL" });

		GameObject countdown = Scenes.Obj("countdownBubble");
		countdown.tag = "countdownBubble";
		countdown.layer = Player;
		Animations(countdown, sheet, "countdownBubble");
		CountdownBehavior bubble = Scenes.Add<CountdownBehavior>(countdown);
		CountdownBehavior[] counters = new CountdownBehavior[5];
		for (int i = 0; i < 5; i++)
		{
			// Five counters at x -20, -10, 0, 10, 20 across the bubble.
			GameObject counter = Scenes.Obj("Counter " + (i + 1), -20 + i * 10, 1, 0, countdown.transform);
			counter.tag = "countdownCounter";
			Animations(counter, sheet, "countdownCounter");
			counters[i] = Scenes.Add<CountdownBehavior>(counter);
		}
		// The counters are handed to the bubble's private field in order, first to fifth.
		typeof(CountdownBehavior).GetField("counterObjects", field).SetValue(bubble, counters);

		GameObject pumpkin = Entity(sheet, "pumpkinProjectile", "pumpkinProjectile", PlayerBullet, typeof(PumpkinProjectile), 16);
		// The shield and countdown are turned into prefabs here. The pumpkin already is one, made
		// by Entity.
		return new[] { Scenes.Prefab(shield), Scenes.Prefab(countdown), pumpkin };
	}

	static GameObject Texture(string name, float x, float y, string texture)
	{
		// Level GUI art is 80 by 80 at depth 2.
		return Menus.Texture(name, x, y, 2, texture, 80, 80);
	}

	/// <summary>
	/// Unlike Menus.Button, this sets no normal texture, and the messagee is used as given.
	/// </summary>
	static GameObject Button(string name, float x, float y, string texture, GameObject messagee, string message)
	{
		GameObject go = Texture(name, x, y, texture);
		GuiButton button = Scenes.Add<GuiButton>(go);
		button.messagee = messagee;
		button.message = message;
		return go;
	}

	static void Border(string name, float x, float z, float width, float depth)
	{
		GameObject go = Scenes.Obj(name, x, 0, z);
		BoxCollider box = Scenes.Add<BoxCollider>(go);
		box.isTrigger = true;
		// A 10-high box trigger with the given width on X and depth on Z.
		box.size = new Vector3(width, 10, depth);
		Scenes.Add<BulletBorder>(go);
	}
}
