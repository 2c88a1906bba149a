// Stand-in for the engine's Time, Debug, Application, Screen, SystemInfo, Input and PlayerPrefs.
// The player here is the desktop player; its data folder is the one the host names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		internal static float levelLoadedAt;
		public static float timeSinceLevelLoad { get { return time - levelLoadedAt; } }
		internal static void Reset() { time = deltaTime = fixedTime = levelLoadedAt = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
		public static void LogError(object message) { Engine.Log("Error: " + message); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return Path.Combine(Engine.DataFolder, "Data"); } }
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "persistent")).FullName; }
		}
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevelAdditiveAsync(name); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed fields that any caller can overwrite, whereas Unity's Screen.width and
		/// height are read-only and report the real window size.
		/// </summary>
		public static int width = 768;
		public static int height = 1024;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Fed by the host's input script: the mouse, the axes and the accelerometer. This platform has no touches.</summary>
	public static class Input
	{
		static bool button;
		static bool pressedSinceLastFrame, releasedSinceLastFrame, down, up;
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new IndexOutOfRangeException("Index out of bounds."); }

		/// <summary>
		/// Only button 0 is tracked here, so the right and middle buttons always read false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && (button || down); }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static float GetAxis(string name)
		{
			float v;
			// An axis name that was never set gives 0 here, whereas Unity throws for an axis that
			// is not set up in the input settings.
			return axes.TryGetValue(name, out v) ? v : 0;
		}

		// What the host's input script does.
		public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
		public static void PressMouse() { if (!button) pressedSinceLastFrame = true; button = true; }
		public static void ReleaseMouse() { if (button) releasedSinceLastFrame = true; button = false; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void Tilt(float x, float y) { acceleration = new Vector3(x, y, -1); }

		internal static void BeginFrame()
		{
			down = pressedSinceLastFrame;
			up = releasedSinceLastFrame;
			pressedSinceLastFrame = releasedSinceLastFrame = false;
		}
		internal static void Reset()
		{
			button = pressedSinceLastFrame = releasedSinceLastFrame = down = up = false;
			axes.Clear();
			mousePosition = Vector3.zero;
			acceleration = new Vector3(0, 0, -1);
		}
	}

	/// <summary>Kept in a file in the data folder, written at every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					values = new Dictionary<string, string>();
					loadedFrom = FilePath;
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Engine.DataFolder);
			File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values.ContainsKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.ContainsKey(key) ? Values[key] : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
		internal static void Forget() { values = null; }
	}
}
