// The scenes and prefabs, built in code the way the engine's scene files hold them: only the
// objects and field values that the scripts look up.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("TSGCredits", Credits);
		Engine.RegisterScene("Scene1", () => Cutscene("Scene1", "TSG_1"));
		Engine.RegisterScene("Scene2", () => Cutscene("Scene2", "TSG_2"));
		Engine.RegisterBundleScene("Scene3", () => Cutscene("Scene3", "TSG_3"));
		Engine.RegisterBundleScene("Scene4", () => Cutscene("Scene4", "TSG_4"));
		Levels.Register();
		Menus.Register();
		Engine.Build(() =>
		{
			PopUp("OpenFeintRetrieving", "Getting the scores...");
			PopUp("OpenFeintError", "The scores could not be had.\nPlease try again later.");
		});
	}

	// Credits: CreditsRolling rolls the lines of the credits XML up the screen, then asks for the title.
	static void Credits()
	{
		MainCamera();
		GUIText line = Prefab(Text("Credits Line", 0.5f, 0, "")).GetComponent<GUIText>();
		GameObject roller = Obj("Credits Roller");
		CreditsRolling rolling = Add<CreditsRolling>(roller);
		// The roller asks its own object to load the title; a button holds that receiver.
		Add<GuiButton>(roller);
		rolling.text = line;
		rolling.parentContainer = Obj("Credits Lines").transform;
		rolling.creditsXML = Load<TextAsset>("XML/Credits");
		rolling.fontBig = Font("Font Big");
		rolling.fontMed = Font("Font Medium");
		rolling.fontSmall = Font("Font Small");
	}

	// A cutscene: ScriptSystem types out its script panel by panel, then the level loads. A paid
	// level's script comes in its downloaded cutscene package.
	static void Cutscene(string scene, string level)
	{
		MainCamera();
		Menus.Loader();
		GameObject system = Obj("Script System");
		ScriptSystem script = Add<ScriptSystem>(system);
		script.sceneXML = Load<TextAsset>("XML/" + scene);
		if (script.sceneXML == null)
			foreach (Object asset in DlcManager.instance.chosenLevel_CutsceneBundle.LoadAll())
				if (asset.name == scene) script.sceneXML = (TextAsset)asset;
		script.loadWhat = level;
		script.topText = Text("Top Text", 0.08f, 0.3f, "").GetComponent<GUIText>();
		script.botText = Text("Bottom Text", 0.08f, 0.18f, "").GetComponent<GUIText>();
		script.tap = Text("Tap", 0.7f, 0.06f, "Click to go on");
		script.tap.active = false;
		script.animationScene = Menus.Texture("Panel Art", 0.5f, 0.65f, 2, "empty", 640, 480);
		Add<Animation>(script.animationScene);
		script.textures = new Texture[3];
		for (int i = 0; i < 3; i++) script.textures[i] = new Texture2D { name = scene + " panel " + (i + 1) };
		script.empty = Load<Texture>("Gui/empty");
		script.border = Load<Texture>("Gui/window");
		script.borderGUI = Menus.Texture("Border", 0.5f, 0.65f, 3, "empty", 660, 500).guiTexture;
		script.whiteBox = Menus.Texture("White Box", 0.5f, 0.5f, 10, "fader", 768, 1024).guiTexture;
		script.skipText = Text("Skip", 0.9f, 0.98f, "Skip").GetComponent<GUIText>();
		script.skipText.transform.position = new Vector3(0.9f, 0.98f, 20);
		GuiButton skip = Add<GuiButton>(script.skipText.gameObject);
		skip.messagee = system;
		skip.message = "LoadGameLevel";
	}

	// A pop-up PopUpManager shows by name: a panel, its message and the button that closes it.
	static void PopUp(string name, string message)
	{
		GameObject popUp = Obj(name, 0, 0, 500);
		Menus.Texture("Panel", 0.5f, 0.5f, 0, "panel", 500, 300, popUp.transform);
		Text("Message", 0.3f, 0.56f, message, popUp.transform).transform.localPosition = new Vector3(0.3f, 0.56f, 1);
		GameObject close = Menus.Texture("Close", 0.5f, 0.42f, 2, "ok", 160, 60, popUp.transform);
		Add<PopUpGuiButton>(close);
		Engine.RegisterPrefab("Prefabs/Gui/PopUps/" + name, popUp);
	}

	// Building blocks.
	public static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static GameObject Prefab(GameObject go) { return Engine.Prefab(go); }

	public static T Load<T>(string path) where T : Object { return (T)Resources.Load(path, typeof(T)); }

	public static Font Font(string name) { return new Font { name = name, material = new Material { name = name } }; }

	public static GameObject Text(string name, float x, float y, string text, Transform parent = null)
	{
		GameObject go = Obj(name, x, y, 1, parent);
		Add<GUIText>(go).text = text;
		return go;
	}

	public static GameObject MainCamera()
	{
		GameObject cam = Obj("Main Camera", 0, 100, 0);
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Add<Camera>(cam);
		Add<GUILayer>(cam);
		Add<AudioListener>(cam);
		return cam;
	}
}
