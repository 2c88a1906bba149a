/*
 * Serializable text settings: a font name, a position and a reposition flag.
 */
using UnityEngine;

[System.Serializable]
public class TextOptions
{
		
	public string fontToUse;
	public Vector2 position;
	public bool needToReposition;
	
} // end class TextOptions
