using System.Collections.Generic;

/// <summary>
/// Which levels may be played: the free ones and the owned ones, as the level select's XML says.
/// UnlockManager fills it; a scene it was never told about is not a level and is never refused.
/// </summary>
public static class LevelChecker
{
	static List<string> availableLevels = new List<string>();
	static List<string> freeLevels = new List<string>();
	static HashSet<string> knownLevels = new HashSet<string>();

	public static void SetAvailableLevels(List<string> levels)
	{
		availableLevels = new List<string>(levels);
		knownLevels.UnionWith(levels);
	}

	public static void SetFreeLevels(List<string> levels)
	{
		freeLevels = new List<string>(levels);
		knownLevels.UnionWith(levels);
	}

	public static void AddAvailableLevel(string levelName)
	{
		if (!availableLevels.Contains(levelName))
		{
			availableLevels.Add(levelName);
		}
		knownLevels.Add(levelName);
	}

	public static bool IsLevelFree(string levelName)
	{
		return levelName != null && freeLevels.Contains(levelName);
	}

	public static bool IsLevelOwned(string levelName)
	{
		return IsLevelFree(levelName) || availableLevels.Contains(levelName) || !knownLevels.Contains(levelName);
	}
}
