// What the tests share: a fresh start of the player in a data folder of its own. The engine and
// the game keep static state, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Starts the player afresh, as the host does, with empty data or the data of an earlier run.</summary>
	public static string Start(string data = null)
	{
		Engine.Reset();
		Engine.echo = false;
		// What the game keeps in statics across scenes starts afresh too, as in a new run.
		foreach (string field in new[] { "availableLevels", "freeLevels" })
			typeof(LevelChecker).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		ToLevelLoader.levelToLoad = null;
		data = data ?? Path.Combine(Path.GetTempPath(), "tsg-test-" + Guid.NewGuid().ToString("N"));
		Program.Start(data);
		return data;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFor(0.001f);
	}

	/// <summary>A press at one pixel, the mouse held down to another for some frames, and the release.</summary>
	public static void Drag(float x, float y, float toX, float toY, int frames)
	{
		Input.MoveMouse(x, y);
		Input.PressMouse();
		Frames(2);
		Input.MoveMouse(toX, toY);
		Frames(frames);
		Input.ReleaseMouse();
		Frames(2);
	}

	/// <summary>A mouse click at the pixel, as a player makes it.</summary>
	public static void Click(float x, float y)
	{
		Input.MoveMouse(x, y);
		Input.PressMouse();
		Frames(2);
		Input.ReleaseMouse();
		Frames(2);
	}
}
