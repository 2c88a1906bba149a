// The scenes and prefabs, built in code the way the engine's scene files hold them: only the
// objects and field values that the scripts look up.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("TSGCredits", Credits);
		Levels.Register();
		Menus.Register();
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
