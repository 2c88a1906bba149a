using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Which levels may be played: the free ones and the owned ones, as the level select's XML says.
/// UnlockManager fills it; until it does, the saved copy of that XML (or, on a first run, the one
/// shipped in Resources) is read here. The levels are the TSG_ scenes and their Scene cutscenes;
/// every other scene is not a level and is never refused.
/// </summary>
public static class LevelChecker
{
	public const string LEVEL_SELECT_XML = "LevelSelect";

	static List<string> availableLevels;
	static List<string> freeLevels;

	public static void SetAvailableLevels(List<string> levels)
	{
		Fill();
		availableLevels = new List<string>(levels);
	}

	public static void SetFreeLevels(List<string> levels)
	{
		Fill();
		freeLevels = new List<string>(levels);
	}

	public static void AddAvailableLevel(string levelName)
	{
		Fill();
		if (!availableLevels.Contains(levelName))
		{
			availableLevels.Add(levelName);
		}
	}

	public static bool IsLevelFree(string levelName)
	{
		Fill();
		return levelName != null && freeLevels.Contains(levelName);
	}

	public static bool IsLevelOwned(string levelName)
	{
		Fill();
		bool isLevel = levelName.StartsWith("TSG_") || levelName.StartsWith("Scene");
		return !isLevel || IsLevelFree(levelName) || availableLevels.Contains(levelName);
	}

	private static void Fill()
	{
		if (availableLevels != null)
		{
			return;
		}
		availableLevels = new List<string>();
		freeLevels = new List<string>();
		string saved = Path.Combine(Application.persistentDataPath, LEVEL_SELECT_XML + ".xml");
		XmlDocument doc = new XmlDocument();
		if (File.Exists(saved))
		{
			doc.Load(saved);
		}
		else
		{
			doc.LoadXml(((TextAsset)Resources.Load("XML/" + LEVEL_SELECT_XML, typeof(TextAsset))).text);
		}
		foreach (XmlElement level in doc.GetElementsByTagName("Level"))
		{
			foreach (string scene in new[] { level.GetAttribute("prefTarget"), level.GetAttribute("sceneTarget") })
			{
				if (level.GetAttribute("isOwned") == "true")
				{
					availableLevels.Add(scene);
				}
				if (level.GetAttribute("isFree") == "true")
				{
					freeLevels.Add(scene);
				}
			}
		}
	}
}
