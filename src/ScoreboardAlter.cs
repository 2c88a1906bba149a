using UnityEngine;

/// <summary>
/// The scoreboard's every other row: a second set of column texts, set one line lower and in
/// their own colour, so the rows alternate.
/// </summary>
public class ScoreboardAlter : MonoBehaviour
{
	public GUIText ranks;
	public GUIText names;
	public GUIText levels;
	public GUIText kills;
	public GUIText scores;

	public void AlternateText(string rank, string name, string level, string kill, string score)
	{
		ranks.text += rank + "\n\n";
		names.text += name + "\n\n";
		levels.text += level + "\n\n";
		kills.text += kill + "\n\n";
		scores.text += score + "\n\n";
	}

	public void clearText()
	{
		ranks.text = string.Empty;
		names.text = string.Empty;
		levels.text = string.Empty;
		kills.text = string.Empty;
		scores.text = string.Empty;
	}
}
