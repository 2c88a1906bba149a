using UnityEngine;

/// <summary>
/// One item window of the info box: its name, its description and its picture.
/// </summary>
public class WindowReference : MonoBehaviour
{
	public GUIText nameText;
	public GUIText descText;
	public GUITexture texture;
	public int charactersPerLine = 28;

	/// <summary>
	/// Breaks the description into lines at the spaces so none is longer than the window.
	/// </summary>
	public void WrapText()
	{
		string wrapped = string.Empty;
		int lineLength = 0;
		foreach (string word in descText.text.Split(' '))
		{
			if (word == string.Empty)
			{
				continue;
			}
			if (lineLength > 0 && lineLength + 1 + word.Length > charactersPerLine)
			{
				wrapped += "\n";
				lineLength = 0;
			}
			else if (lineLength > 0)
			{
				wrapped += " ";
				lineLength++;
			}
			wrapped += word;
			lineLength += word.Length;
		}
		descText.text = wrapped;
	}
}
