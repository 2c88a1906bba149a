// Stand-in for a sign-in and leaderboard service, written from its callers. After Init it is
// initialised and logged in as the local player; submitted scores are kept per leaderboard in
// the data folder and handed back, best first, as the Java-like list the scoreboard parses
// (size/get, entries with user.name and score).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class OpenFeintFacade
{
	public const string LocalPlayerName = "Local Player";
	bool initialized;

	static string FilePath { get { return Path.Combine(Engine.DataFolder, "leaderboards.txt"); } }

	public void Init(string appName, string productKey, string productSecret, string appId, int supportedOrientations)
	{
		initialized = true;
	}

	public bool isInitialized() { return initialized; }
	public bool isUserLoggedIn() { return initialized; }

	public void OpenDashboard() { Debug.Log("OpenFeintFacade: the dashboard has nothing to show here"); }

	public void SubmitScore(string leaderboardId, int score) { Store(leaderboardId, score); }

	public void SubmitHighScore(long score, string displayText, string leaderboardId, bool silently) { Store(leaderboardId, score); }

	void Store(string leaderboardId, long score)
	{
		if (!initialized) return;
		Directory.CreateDirectory(Engine.DataFolder);
		File.AppendAllText(FilePath, leaderboardId + "\t" + LocalPlayerName + "\t" + score + "\n");
	}

	public AndroidJavaObject GetHighScoresFromLeaderBoardId(string leaderboardId)
	{
		List<object> entries = new List<object>();
		if (File.Exists(FilePath))
		{
			foreach (string[] entry in File.ReadAllLines(FilePath).Select(l => l.Split('\t'))
				.Where(e => e.Length == 3 && e[0] == leaderboardId).OrderByDescending(e => long.Parse(e[2])))
			{
				AndroidJavaObject user = new AndroidJavaObject(new Dictionary<string, object> { { "name", entry[1] } });
				entries.Add(new AndroidJavaObject(new Dictionary<string, object> { { "user", user }, { "score", long.Parse(entry[2]) } }));
			}
		}
		return new AndroidJavaObject(entries);
	}
}
