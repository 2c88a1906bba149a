// The start: dotnet run --project host -- SCENE [--seconds N] [--input "T action args; ..."] [--data DIR]
// Loads SCENE, runs the frame loop for N seconds while playing the input script, and prints the
// Debug lines, each scene load and, at the end and on "screen", what is on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0 || args[0].StartsWith("--"))
		{
			Console.Error.WriteLine("usage: SCENE [--seconds N] [--input \"T action args; ...\"] [--data DIR]");
			return 2;
		}
		float seconds = 10;
		string input = "", data = ".data";
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--input") input = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
			else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
		}
		Start(Path.GetFullPath(data));
		InputScript script = new InputScript(input);
		Engine.beforeFrame = script.Play;
		Engine.LoadFirstScene(args[0]);
		Engine.RunFor(seconds);
		PrintScreen();
		return 0;
	}

	/// <summary>Points the engine at the project's folders and registers the scenes and prefabs.</summary>
	public static void Start(string dataFolder)
	{
		string root = FindRoot();
		Engine.DataFolder = dataFolder;
		Engine.ResourcesFolder = Path.Combine(root, "Resources");
		Engine.DlcFolder = Environment.GetEnvironmentVariable("DLC_ROOT") ?? Path.Combine(root, "stubs", "DLC");
		Scenes.Register();
	}

	static string FindRoot()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "host")))
					return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	public static void PrintScreen()
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "== screen at {0:F2} s, scene {1}", Time.time, Application.loadedLevelName));
		foreach (string line in DescribeScreen()) Console.WriteLine("  " + line);
	}

	/// <summary>What a person sees: the GUI texts and textures on the screen, the text meshes and the visible sprites.</summary>
	public static List<string> DescribeScreen()
	{
		List<string> lines = new List<string>();
		Rect screen = new Rect(0, 0, Screen.width, Screen.height);
		foreach (GUIElement e in Object.FindObjectsOfType(typeof(GUIElement)).Cast<GUIElement>().OrderByDescending(e => e.transform.position.z))
		{
			Rect r = e.GetScreenRect();
			if (!e.enabled || r.xMax < 0 || r.yMax < 0 || r.xMin > screen.width || r.yMin > screen.height) continue;
			GUIText text = e as GUIText;
			GUITexture texture = e as GUITexture;
			if (text != null && text.text != "")
				lines.Add(Format("text \"{0}\" ({1}) at {2:F0},{3:F0}", text.text.Replace("\n", "\\n"), text.name, r.x, r.yMax));
			else if (texture != null)
				lines.Add(Format("texture {0} ({1}) at {2:F0},{3:F0} size {4:F0}x{5:F0}", texture.texture != null ? texture.texture.name : "none", texture.name, r.x, r.y, r.width, r.height));
		}
		foreach (TextMesh mesh in Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>())
			lines.Add(Format("text mesh \"{0}\" ({1}) at {2}", mesh.text, mesh.name, mesh.transform.position));
		// A boss's HP bar shrinks from the right as its SyncBar moves it: -163 at none left.
		foreach (BossHP hp in Object.FindObjectsOfType(typeof(BossHP)).Cast<BossHP>())
			lines.Add(Format("hp bar of \"{0}\" at {1:F0}%", hp.text.text, 100 + hp.bar.transform.localPosition.x / 163 * 100));
		bool listening = Object.FindObjectsOfType(typeof(AudioListener)).Cast<AudioListener>().Any(l => l.enabled);
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>())
			if (source.isPlaying && source.clip != null && source.loop)
				lines.Add(Format("music {0} playing{1}", source.clip.name, source.mute || !listening ? ", muted" : ""));
		Camera cam = Camera.main;
		foreach (SpriteManager manager in Object.FindObjectsOfType(typeof(SpriteManager)).Cast<SpriteManager>())
			foreach (Sprite s in manager.Sprites)
			{
				if (s.hidden || s.clientTransform == null || !s.clientTransform.gameObject.active) continue;
				Vector3 p = s.clientTransform.position;
				if (cam != null)
				{
					Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position);
					if (Mathf.Abs(local.x) > cam.orthographicSize * cam.aspect || Mathf.Abs(local.y) > cam.orthographicSize) continue;
				}
				lines.Add(Format("sprite {0} [{1}] at {2:F1},{3:F1}", s.clientTransform.name, s.CurrentAnimation, p.x, p.z));
			}
		return lines;
	}

	static string Format(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
}

/// <summary>
/// The input script: "T action args" steps separated by ';', played when the time comes.
/// click X Y (press, and release a tenth of a second later), press X Y, release X Y (pixels from
/// the bottom left), axis NAME V, tilt X Y, screen.
/// </summary>
public class InputScript
{
	readonly List<KeyValuePair<float, string[]>> steps = new List<KeyValuePair<float, string[]>>();

	public InputScript(string script)
	{
		foreach (string step in script.Split(';'))
		{
			string[] words = step.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2) continue;
			float at = Number(words[0]);
			steps.Add(new KeyValuePair<float, string[]>(at, words.Skip(1).ToArray()));
			if (words[1] == "click")
				steps.Add(new KeyValuePair<float, string[]>(at + 0.1f, new[] { "release", words[2], words[3] }));
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public void Play()
	{
		foreach (KeyValuePair<float, string[]> step in steps.Where(s => s.Key <= Time.realtimeSinceStartup).OrderBy(s => s.Key).ToArray())
		{
			steps.Remove(step);
			string[] w = step.Value;
			switch (w[0])
			{
				case "click":
				case "press": Input.MoveMouse(Number(w[1]), Number(w[2])); Input.PressMouse(); break;
				case "release": Input.MoveMouse(Number(w[1]), Number(w[2])); Input.ReleaseMouse(); break;
				case "axis": Input.SetAxis(w[1], Number(w[2])); break;
				case "tilt": Input.Tilt(Number(w[1]), Number(w[2])); break;
				case "screen": Program.PrintScreen(); break;
				default: Debug.LogWarning("input script: unknown action " + w[0]); break;
			}
		}
	}
}
