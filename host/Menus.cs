// The menu scenes: the title, the level select with its info box, difficulty slider, pop-ups and
// downloads, and the blank loader between scenes. GUI elements sit in viewport coordinates.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the non-level scenes. Scene builders here create only objects and wire fields between
/// them, and the scripts they add run the menus.
/// </summary>
public static class Menus
{
	public static void Register()
	{
		// TSGCredits is only named as a button target here and is not registered in this file.
		Engine.RegisterScene("TSGTitle", Title);
		Engine.RegisterScene("TSGLevels", LevelSelect);
		Engine.RegisterScene("BlankLoader", BlankLoader);
		Engine.RegisterScene("TSGScoreboard", Scoreboard);
	}

	/// <summary>
	/// Every menu texture path is under Gui/.
	/// </summary>
	static Texture Art(string name) { return Scenes.Load<Texture>("Gui/" + name); }

	// At full scale, with the pixel inset taking the screen's size back down to the element's, so
	// that children keep their offsets.
	public static GameObject Texture(string name, float x, float y, float z, string art, float width, float height, Transform parent = null)
	{
		GameObject go = Scenes.Obj(name, x, y, z, parent);
		GUITexture t = Scenes.Add<GUITexture>(go);
		t.texture = Art(art);
		// A GUITexture at full scale covers the screen, so the inset takes it back to the
		// element's size, centred on (x, y). With 768 by 1024 and a 160 by 60 button, the inset is
		// (304, 482, -608, -964), leaving 160 by 60.
		t.pixelInset = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width - Screen.width, height - Screen.height);
		return go;
	}

	public static GuiButton Button(string name, float x, float y, string art, GameObject messagee, string message, string argument, Transform parent = null)
	{
		// Menu buttons are 160 by 60 at depth 5.
		GameObject go = Texture(name, x, y, 5, art, 160, 60, parent);
		GuiButton button = Scenes.Add<GuiButton>(go);
		button.textures.normal = Art(art);
		// Null targets the button itself, which then handles messages such as LoadLevelWithSplash
		// with stringVariable as the scene name.
		button.messagee = messagee ?? go;
		button.message = message;
		button.stringVariable = argument;
		return button;
	}

	// Title: the music, mute, the way to the level select, the scores and the credits, the loader.
	static void Title()
	{
		// Only the camera is needed, with no level camera setup.
		Scenes.MainCamera();
		GameObject music = Scenes.Obj("Title Music");
		AudioSource source = Scenes.Add<AudioSource>(music);
		source.clip = Scenes.Load<AudioClip>("Title Music/titleTheme");
		source.loop = true;
		// Looping title music with the singleton script on the same object.
		Scenes.Add<TitleAudioSingleton>(music);
		Loader();
		Scenes.Add<InputOptionManager>(Scenes.Obj("Input Options"));
		Scenes.Add<OpenFeintController>(Scenes.Obj("OpenFeintController"));
		Fader(null);
		Texture("Title", 0.5f, 0.75f, 1, "title", 600, 200);
		Button("Play Button", 0.5f, 0.45f, "play", null, "LoadLevelWithSplash", "TSGLevels");
		Button("Scores Button", 0.5f, 0.35f, "scores", null, "LoadLevelWithSplash", "TSGScoreboard");
		Button("Credits Button", 0.5f, 0.25f, "credits", null, "LoadLevelWithSplash", "TSGCredits");
		MuteButton mute = Scenes.Add<MuteButton>(Texture("Mute Button", 0.9f, 0.06f, 5, "notMuted", 64, 64));
		mute.mutedTexture = Art("muted");
		mute.notMutedTexture = Art("notMuted");
		mute.currentSceneAudios = new AudioSource[0];
	}

	// The loader keeps across scenes and takes each level through the blank loader.
	public static void Loader()
	{
		GameObject loader = Texture("Loader", 0.5f, 0.5f, 50, "loading", 200, 80);
		// The texture is hidden until loading starts.
		loader.guiTexture.enabled = false;
		Scenes.Add<ToLevelLoader>(loader);
	}

	public static LevelSelectFadeIn Fader(UnlockManager unlockManager)
	{
		// A full-screen black texture with zero alpha, at depth 0.5 behind the other menu
		// elements.
		GameObject fader = Texture("Fader", 0.5f, 0.5f, 0.5f, "fader", 768, 1024);
		fader.guiTexture.color = new Color(0, 0, 0, 0);
		LevelSelectFadeIn fade = Scenes.Add<LevelSelectFadeIn>(fader);
		// Null outside the level select.
		fade.unlockManager = unlockManager;
		return fade;
	}

	// The scoreboard: the leaderboard's and the local table of a level, their columns, the
	// difficulty stars, the level arrows, the switch between the two and the scroller.
	static void Scoreboard()
	{
		Scenes.MainCamera();
		Loader();
		Scenes.Add<OpenFeintController>(Scenes.Obj("OpenFeintController"));
		Fader(null);
		GameObject managerObject = Scenes.Obj("ScoreboardManager");
		ScoreboardManager manager = Scenes.Add<ScoreboardManager>(managerObject);
		// Index 0 is the global list and index 1 the local list, in every array below.
		ScoreboardAlter[] alternaters = new ScoreboardAlter[2];
		GUIText[][] columns = new GUIText[2][];
		GameObject[] containers = new GameObject[2];
		string[] names = { "SCORES_GLOBAL", "SCORES_LOCAL" };
		string[] headings = { "Rank", "Name", "Level", "Kills", "Score" };
		// Column x positions for rank, name, level, kills and score, shared by headings, rows and
		// alternates.
		float[] xs = { 0.05f, 0.15f, 0.5f, 0.6f, 0.75f };
		for (int list = 0; list < 2; list++)
		{
			containers[list] = Scenes.Obj(names[list], 0, 0, 10);
			Transform t = containers[list].transform;
			Scenes.Obj("Difficulties", 0, 0, 0, t);
			columns[list] = new GUIText[5];
			GUIText[] alternate = new GUIText[5];
			for (int c = 0; c < 5; c++)
			{
				columns[list][c] = Scenes.Text(headings[c] + " Column", xs[c], 0.8f, "", t).guiText;
				Scenes.Add<ResizeWebText>(columns[list][c].gameObject);
				alternate[c] = Scenes.Text(headings[c] + " Alternate", xs[c], 0.8f, "", t).guiText;
				// The alternate rows are the same columns shifted 20 pixels down.
				alternate[c].pixelOffset = new Vector2(0, -20);
			}
			alternaters[list] = Scenes.Add<ScoreboardAlter>(Scenes.Obj("Alternate Rows", 0, 0, 0, t));
			alternaters[list].ranks = alternate[0];
			alternaters[list].names = alternate[1];
			alternaters[list].levels = alternate[2];
			alternaters[list].kills = alternate[3];
			alternaters[list].scores = alternate[4];
		}
		manager.globalContainer = containers[0];
		manager.localContainer = containers[1];
		manager.globalAlternater = alternaters[0];
		manager.localAlternater = alternaters[1];
		// Column order follows the headings: rank, name, level, kills, score.
		manager.global_ranksData = columns[0][0]; manager.global_namesData = columns[0][1]; manager.global_levelData = columns[0][2];
		manager.global_killsData = columns[0][3]; manager.global_scoreData = columns[0][4];
		manager.local_ranksData = columns[1][0]; manager.local_namesData = columns[1][1]; manager.local_levelData = columns[1][2];
		manager.local_killsData = columns[1][3]; manager.local_scoreData = columns[1][4];
		for (int c = 0; c < 5; c++) Scenes.Text(headings[c] + " Heading", xs[c], 0.85f, headings[c]);
		// The difficulty textures are created empty and named after each star.
		manager.easyDifficulty = new Texture2D { name = "easy star" };
		manager.mediumDifficulty = new Texture2D { name = "medium star" };
		manager.hardDifficulty = new Texture2D { name = "hard star" };
		manager.crazyDifficulty = new Texture2D { name = "crazy star" };
		manager.difficultyStarPrefab = Scenes.Prefab(Texture("Difficulty Star", 0.92f, 0.79f, 12, "star", 16, 16));
		manager.typeText = Scenes.Text("List Type", 0.45f, 0.95f, "").guiText;

		LevelNumber level = Scenes.Add<LevelNumber>(Scenes.Text("Level Number", 0.42f, 0.1f, "Level 1"));
		// Four levels, matching the four registered level scenes.
		level.maxLevel = 4;
		level.scoreManager = manager;
		Transform bar = Scenes.Obj("Menu Bar", 0, 0, 250).transform;
		// The arrows send AddInt to the level number, minus 1 or plus 1.
		Button("Previous Level", 0.2f, 0.08f, "arrowLeft", level.gameObject, "AddInt", "", bar).intVariable = -1;
		Button("Next Level", 0.8f, 0.08f, "arrowRight", level.gameObject, "AddInt", "", bar).intVariable = 1;
		Button("Global Button", 0.3f, 0.93f, "button", managerObject, "ShowGlobalScores", "", bar);
		Button("Local Button", 0.7f, 0.93f, "button", managerObject, "ShowLocalScores", "", bar);
		// A null target sends the load to the button itself.
		Button("Back Button", 0.5f, 0.93f, "button", null, "LoadLevelWithSplash", "TSGTitle", bar);
		ScoreboardScroller scroller = Scenes.Add<ScoreboardScroller>(Scenes.Obj("Scroller"));
		scroller.scoreboardManager = manager;
		manager.scoreboardScroller = scroller;
	}

	static void BlankLoader()
	{
		GameObject cam = Scenes.Obj("Blank Loader Camera");
		// The loader scene holds only this camera and its script.
		Scenes.Add<Camera>(cam);
		Scenes.Add<BlankLoaderCamera>(cam);
	}

	// The level select.
	static void LevelSelect()
	{
		Scenes.MainCamera();
		GameObject system = Scenes.Obj("Level Select");
		UnlockManager unlock = Scenes.Add<UnlockManager>(system);
		// The XML name is read from LevelChecker's constant.
		unlock.levelSelectXML = Scenes.Load<TextAsset>("XML/" + LevelChecker.LEVEL_SELECT_XML);
		unlock.selectionHolder = Scenes.Obj("Selection Holder");
		LevelSelectionHolder holder = Scenes.Add<LevelSelectionHolder>(unlock.selectionHolder);
		// Loading at 400 sits just behind its glow at 399. Both start hidden.
		unlock.loadingImage = Texture("Loading", 0.5f, 0.5f, 400, "loading", 200, 80);
		unlock.loadingGlow = Texture("Loading Glow", 0.5f, 0.5f, 399, "glow", 240, 120);
		unlock.loadingImage.guiTexture.enabled = false;
		unlock.loadingGlow.guiTexture.enabled = false;
		unlock.levelSelectPrefab = Card();
		// The DlcManager is created in this scene. Levels.LevelText later reads its instance and
		// chosen package.
		Scenes.Add<DlcManager>(Scenes.Obj("DlcManager"));
		unlock.fader = Fader(unlock).gameObject;
		// The bar of buttons stays in front of the scrolling cards.
		Transform bar = Scenes.Obj("Menu Bar", 0, 0, 250).transform;
		Button("Back Button", 0.15f, 0.93f, "button", null, "LoadLevelWithSplash", "TSGTitle", bar);

		// Pages of levels: the arrows and a selector per page.
		DLCArrows arrows = Scenes.Add<DLCArrows>(Scenes.Obj("DLC Arrows"));
		arrows.holder = holder;
		Button("Previous Page", 0.1f, 0.06f, "arrowLeft", arrows.gameObject, "PrevPage", "", bar);
		Button("Next Page", 0.9f, 0.06f, "arrowRight", arrows.gameObject, "NextPage", "", bar);
		for (int page = 0; page < 2; page++)
		{
			// Two page selectors side by side at 0.45 and 0.55, each carrying its page index in
			// both intVariable and selecterDLC.
			GuiButton selecter = Button("DLC Page " + (page + 1), 0.45f + page * 0.1f, 0.06f, "dlcOff", null, "GoToDLC", "", bar);
			selecter.intVariable = page;
			DLCSelecter dlc = Scenes.Add<DLCSelecter>(selecter.gameObject);
			selecter.messagee = selecter.gameObject;
			dlc.on = Art("dlcOn");
			dlc.off = Art("dlcOff");
			dlc.selecterDLC = page;
			dlc.holder = holder;
		}

		GameObject instructions = Instructions(bar);
		GameObject scrollerObject = Texture("Scroller", 0.95f, 0.8f, 0, "nub", 30, 60, bar);
		// The nub's zero width scale and inset make it 30 wide and 6 percent of the screen high,
		// anchored at its centre.
		scrollerObject.transform.localScale = new Vector3(0, 0.06f, 1);
		scrollerObject.guiTexture.pixelInset = new Rect(-15, -30, 30, 0);
		LevelSelectionScroller scroller = Scenes.Add<LevelSelectionScroller>(scrollerObject);
		scroller.unlockManager = unlock;
		// The panel is looked up by name under the instructions object that Instructions returns.
		scroller.InstructionPanelObject = instructions.transform.Find("Panel").gameObject;

		InfoBox(scroller, unlock.selectionHolder, instructions.transform.Find("Panel").gameObject);

		// The purchase prompt, the alert and the billing plugins' listener.
		GameObject purchase = Scenes.Obj("Purchase Menu", 0, 0, 310);
		PurchaseMenu menu = Scenes.Add<PurchaseMenu>(purchase);
		menu.popUp = Texture("Purchase Pop-up", 0.5f, 0.5f, 0, "panel", 500, 400, purchase.transform);
		// The prompt's parts sit relative to its centre.
		menu.purchaseText = Scenes.Text("Purchase Text", -0.2f, 0.14f, "", menu.popUp.transform).GetComponent<GUIText>();
		// Child positions are relative to the pop-up's centre. Setting z to 1 draws the text in
		// front of the panel.
		menu.purchaseText.transform.localPosition = new Vector3(-0.2f, 0.14f, 1);
		menu.levelPic = Texture("Purchase Pic", 0, -0.02f, 1, "empty", 120, 90, menu.popUp.transform).guiTexture;
		// Confirm sends PurchaseProduct to the level select object, which holds the unlock
		// manager.
		menu.confirmButton = Button("Confirm Purchase", -0.12f, -0.14f, "yes", system, "PurchaseProduct", "", menu.popUp.transform);
		Button("Cancel Purchase", 0.12f, -0.14f, "no", purchase, "ClosePopUp", "", menu.popUp.transform);
		// The pop-up panel starts hidden, while its parent object stays active.
		menu.popUp.SetActiveRecursively(false);
		unlock.purchasePopUp = purchase;
		Scenes.Add<BillingListener>(Scenes.Obj("Billing Listener")).purchaseMenu = menu;

		GameObject alert = Scenes.Obj("Alert Pop-up", 0, 0, 320);
		AlertPopUp alertPopUp = Scenes.Add<AlertPopUp>(alert);
		Texture("Alert Panel", 0.5f, 0.5f, 0, "panel", 500, 300, alert.transform);
		alertPopUp.messageText = Scenes.Text("Alert Text", 0.25f, 0.58f, "", alert.transform).GetComponent<GUIText>();
		alertPopUp.messageText.transform.localPosition = new Vector3(0.25f, 0.58f, 1);
		Button("Alert OK", 0.5f, 0.42f, "ok", alert, "ClosePopUp", "", alert.transform);
		// Only the children are hidden. The alert object and its script stay active.
		foreach (Transform child in alert.transform) child.gameObject.active = false;
		unlock.alertPopUp = alert;
	}

	// A level's card: picture, name, description, best score, and the buttons for its state.
	static GameObject Card()
	{
		GameObject card = Scenes.Obj("Level Card");
		LevelSelectionReference reference = Scenes.Add<LevelSelectionReference>(card);
		Transform t = card.transform;
		reference.back = Texture("Back", 0, 0, 0, "back", 640, 220, t);
		reference.pic = Texture("Pic", -0.25f, 0, 1, "empty", 160, 120, t);
		reference.levelName = Scenes.Text("Name", -0.1f, 0.08f, "", t);
		Scenes.Add<ResizeWebText>(reference.levelName).fontColor = new Color(1, 0.9f, 0.4f, 1);
		reference.levelDesc = Scenes.Text("Desc", -0.1f, 0.04f, "", t);
		Scenes.Add<ResizeWebText>(reference.levelDesc).fontColor = Color.white;
		reference.score = Scenes.Text("Score", 0.25f, 0.08f, "", t);
		// Play, Purchase and Locked share one spot, one button for each state of the card.
		reference.button = Button("Play", 0.3f, -0.06f, "button", null, "OnSelectLevel", "", t);
		LevelSelect select = Scenes.Add<LevelSelect>(reference.button.gameObject);
		reference.purchaseButton = Button("Purchase", 0.3f, -0.06f, "buy", null, "InitializePopup", "", t);
		reference.purchaseText = Scenes.Text("Purchase Text", 0.24f, -0.02f, "Buy this level", t);
		reference.lockButton = Button("Locked", 0.3f, -0.06f, "lock", null, "InitializePopUp", "locked", t);
		reference.levelLock = Texture("Lock", -0.25f, 0, 2, "lock", 64, 64, t);
		reference.activeBackTexture = Art("back");
		reference.lockedBackTexture = Art("backLocked");
		reference.activeLockTexture = Art("lock");
		reference.purchasableLockTexture = Art("lockBuy");
		reference.empty = Art("empty");

		// The progress bar is 400 by 20 under the card, and its tick is a child 8 by 24.
		GameObject bar = Texture("Progress Bar", 0, -0.08f, 3, "bar", 400, 20, t);
		ProgressBar progress = Scenes.Add<ProgressBar>(bar);
		progress.progressTick = Texture("Progress Tick", 0, -0.08f, 4, "tick", 8, 24, bar.transform).guiTexture;
		progress.progressText = Scenes.Text("Progress Text", -0.1f, -0.05f, "", bar.transform).GetComponent<GUIText>();
		reference.progressBar = bar;
		select.progressBar = progress;
		// The card becomes a prefab that the unlock manager holds.
		return Scenes.Prefab(card);
	}

	static GameObject Instructions(Transform bar)
	{
		GameObject instructions = Scenes.Obj("Instructions", 0, 0, 300);
		InstructionsPanel panel = Scenes.Add<InstructionsPanel>(instructions);
		// The panel is 700 by 900 in the middle of the screen.
		panel.mainPanel = Texture("Panel", 0.5f, 0.5f, 0, "panel", 700, 900, instructions.transform);
		panel.webInstructions = (Texture2D)Art("instructions");
		GameObject text = Scenes.Text("Instructions Text", 0.2f, 0.8f, "Steer with the stick or the arrow keys.\nYour guns fire on the beat.\nClick to close.", instructions.transform);
		text.transform.localPosition = new Vector3(0.2f, 0.8f, 1);
		// The help button is parented to the menu bar, so it stays visible while the panel is
		// hidden.
		panel.instructionGuiButton = Button("Help Button", 0.9f, 0.93f, "help", instructions, "ShowInstructionPanel", "", bar);
		panel.mainPanel.SetActiveRecursively(false);
		text.active = false;
		return instructions;
	}

	/// <summary>
	/// 25 picture names. textureKey and textureRef in InfoBox hold them in this same order, so each
	/// name's index is its texture's index.
	/// </summary>
	static readonly string[] infoPictures = { "gatling", "seeker", "pulse", "health", "weapon", "darter", "swooper", "blinker", "piano", "guitarDevil",
		"raven", "lightning", "vortex", "stalker", "wanderer", "ghost", "alienChoir", "heatLamp", "pumpkinCatapult", "succubus", "vampOrgan",
		"snowball", "frost", "jackFrost", "empty" };

	// The info box: the level's weapons, pickups, enemies and bosses in sliding windows with their
	// dots, the difficulty slider, and the back and play buttons. It waits off screen.
	static void InfoBox(LevelSelectionScroller scroller, GameObject trackSelection, GameObject instructionPanel)
	{
		// x 1.5 puts the box past the right edge of the 0 to 1 viewport.
		GameObject box = Scenes.Obj("InfoBox", 1.5f, 0, 260);
		InfoSetup info = Scenes.Add<InfoSetup>(box);
		info.levelInfoXML = Scenes.Load<TextAsset>("XML/LevelInfo");
		info.scroller = scroller;
		info.trackSelection = trackSelection;
		info.textureKey = new List<string>(infoPictures);
		info.textureRef = new List<Texture>();
		// Each texture is created empty under its key name.
		foreach (string picture in infoPictures) info.textureRef.Add(new Texture2D { name = picture });
		Transform t = box.transform;
		info.levelTitle = Scenes.Text("Level Title", -0.1f, 0.95f, "", t).GetComponent<GUIText>();
		info.maskTexture = Texture("Mask", 0, 0.5f, 1, "mask", 768, 1024, t).guiTexture;
		info.backBtn = Button("Info Back", -0.3f, 0.05f, "button", null, "LoadLevelWithSplash", "TSGTitle", t);
		// An empty argument is the scene name this button starts with.
		info.playBtn = Button("Info Play", 0.3f, 0.05f, "play", null, "LoadLevelWithSplash", "", t);

		GameObject windowPrefab = Scenes.Obj("Item Window");
		WindowReference window = Scenes.Add<WindowReference>(windowPrefab);
		window.texture = Texture("Item Pic", -0.3f, 0, 21, "window", 96, 96, windowPrefab.transform).guiTexture;
		window.nameText = Scenes.Text("Item Name", -0.2f, 0.04f, "", windowPrefab.transform).GetComponent<GUIText>();
		window.descText = Scenes.Text("Item Desc", -0.2f, 0.01f, "", windowPrefab.transform).GetComponent<GUIText>();
		info.itemWindowPrefab = Scenes.Prefab(windowPrefab).GetComponent<WindowReference>();
		GameObject dot = Texture("Info Dot", 0, 0, 22, "dotOff", 12, 12);
		InfoDot infoDot = Scenes.Add<InfoDot>(dot);
		infoDot.on = Art("dotOn");
		infoDot.off = Art("dotOff");
		info.infoDotPrefab = Scenes.Prefab(dot).GetComponent<InfoDot>();

		string[] sets = { "Weapons", "Pickups", "Enemies", "Bosses" };
		SlidingWindow[] sliders = new SlidingWindow[4];
		GameObject[] windows = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Rows at 0.82, 0.66, 0.50 and 0.34, with each heading 0.07 above its row.
			float y = 0.82f - i * 0.16f;
			windows[i] = Scenes.Obj(sets[i] + " Window", 0, y, 0, t);
			sliders[i] = Scenes.Add<SlidingWindow>(Texture(sets[i] + " Slider", 0, y, 20, "window", 700, 140, t));
			Scenes.Text(sets[i] + " Heading", -0.45f, y + 0.07f, sets[i], t);
		}
		info.weaponWindow = windows[0]; info.weaponSlider = sliders[0];
		info.pickupWindow = windows[1]; info.pickupSlider = sliders[1];
		info.enemyWindow = windows[2]; info.enemySlider = sliders[2];
		info.bossWindow = windows[3]; info.bossSlider = sliders[3];

		// The difficulty slider: a nub that snaps to the difficulties up to the unlocked one.
		GameObject nub = Texture("Difficulty Nub", -0.3f, 0.17f, 30, "nub", 40, 40, t);
		// Zero width scale and the inset make the nub 40 wide and 5 percent of the screen high,
		// with the inset's y offset of -25 against its half height of 20.
		nub.transform.localScale = new Vector3(0, 0.05f, 1);
		nub.guiTexture.pixelInset = new Rect(-20, -25, 40, 0);
		DifficultyScroller difficulty = Scenes.Add<DifficultyScroller>(nub);
		difficulty.InstructionPanelObject = instructionPanel;
		difficulty.snappers = new List<GameObject>();
		string[] names = { "Easy", "Medium", "Hard", "Crazy" };
		for (int i = 0; i < 4; i++)
			difficulty.snappers.Add(Scenes.Text("Difficulty " + names[i], -0.35f + i * 0.2f, 0.17f, names[i], t));
		Font small = Scenes.Font("Font Small"), big = Scenes.Font("Font Big");
		difficulty.font7 = difficulty.font10 = difficulty.font12 = difficulty.font20 = small;
		difficulty.font8 = difficulty.font14 = difficulty.font24 = big;
		// The faded material is 30 percent opaque white and is shared by the four small font
		// sizes.
		Material faded = new Material { name = "Font Faded", color = new Color(1, 1, 1, 0.3f) };
		difficulty.font7FadedMat = difficulty.font10FadedMat = difficulty.font12FadedMat = difficulty.font20FadedMat = faded;
		difficulty.starTextures = new List<GUITexture>();

		box.SetActiveRecursively(false);
		// Everything inside is hidden, but the box itself is reactivated so its InfoSetup script
		// still runs.
		box.active = true;
	}
}
