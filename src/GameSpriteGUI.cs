/*
 * Registers this object's sprite with a SpriteManager. Setup looks up the rectangle named by the
 * first path in that manager's dimensions table, then passes its size and its offset (x, y +
 * height) to AddSprite. SpriteLayoutOptions bundles per-path position, scale, hide and collider
 * overrides for the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteLayoutOptions
{
	public string[] 	pathReference;
	public bool			shouldAlterPosition = false;
	public bool			shouldAlterScale = false;
	public bool			shouldAlwaysHide = false;
	public Vector3		position = new Vector3(0f,0f,0f);
	public Vector2		scale = new Vector2(0f,0f);
	public Vector2		colliderBounds = new Vector2(0f,0f);
}

public class GameSpriteGUI : MonoBehaviour {
	public SpriteManager mySpriteManager;
	public string[] pathReference;
	public Sprite mySprite;
	
	public Dictionary<string, Rect> myDict;
	Rect myRect;

	public bool shouldBlockTouchScreen = true;

	public void Setup() {
		// An empty first path skips setup and leaves mySprite unset; an empty array throws here.
		if(pathReference[0] != string.Empty){
			myDict = TSGSystem.mgrToDimensionsDict[mySpriteManager];
			myRect = myDict[pathReference[0]];
			
			// For a rect (10, 20, 32, 16) this passes size 32x16 and offset (10, 36).
			mySprite = mySpriteManager.AddSprite(
				this.gameObject,
				myRect.width,
				myRect.height,
				(int)myRect.x,
				(int)(myRect.y + myRect.height),
				(int)myRect.width,
				(int)myRect.height,
				false
			);
		}
	}
}
