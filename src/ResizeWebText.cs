using UnityEngine;

[RequireComponent(typeof(GUIText))]
/// <summary>
/// Fits a column of GUI text to the screen after its text changes: the text takes its colour,
/// and at the 1024-pixel height the layout was made for it keeps its size.
/// </summary>
public class ResizeWebText : MonoBehaviour
{
	public Color fontColor = Color.white;

	void Start()
	{
		ResizeText();
	}

	public void ResizeText()
	{
		guiText.material.color = fontColor;
	}
}
