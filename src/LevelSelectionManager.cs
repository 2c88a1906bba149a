/*
 * Shows a level selection pop-up sized to the number of viewable levels, and on closing shows the
 * chosen level's texture on this object. Opening grows the pop-up from the scale and position
 * saved in Awake, so repeated openings do not compound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelSelectionManager : MonoBehaviour {
	public GameObject levelSelectPopup;
	public Texture[] levelTextures;
	public GameObject[] levelButtons;
	public GameObject levelButtonsHolder;
	public GameObject blackBox;
	public int maxViewableLevels = 2;
	
	private Vector3 scaleDef;
	private Vector3 posDef;
	static Dictionary<string, int> levelNumbers;
	
	void Awake(){
		scaleDef = levelSelectPopup.transform.localScale;
		posDef = levelSelectPopup.transform.position;
	}
	
	void OpenLevelSelection(int nothing){
		blackBox.active = true;
		levelSelectPopup.SetActiveRecursively(true);
		Vector3 newScale = scaleDef;
		Vector3 newPos = posDef;
		
		// One extra row for every three levels past the first: 2 levels give 0, 4 give 1 and 7
		// give 2, and each row adds 0.1 to the height scale and moves the pop-up down 0.05.
		float extraRows = Convert.ToSingle(Math.Floor(Convert.ToDouble(maxViewableLevels-1)/3));
	
		
		
		newScale.y += .1f * extraRows;
		newPos.y -= .05f*extraRows;
		
		levelSelectPopup.transform.position = newPos;
		levelSelectPopup.transform.localScale = newScale;
		
		for(int i = 0; i < maxViewableLevels; i++){
			if(i<levelButtons.Length){
				levelButtons[i].active = true;
			}
		}
	}
	
	public void CloseLevelSelection(string level){
		int temp;
		blackBox.active = false;
		switch(level){
			case "TSG_1":
				temp = 1;
				break;
			case "TSG_2":
				temp = 2;
				break;
			case "TSG_3":
				temp = 3;
				break;
			case "TSG_4":
				temp = 4;
				break;
			default:
				temp = 1;
				break;
		}
		if(temp <= levelTextures.Length){
			guiTexture.texture = levelTextures[temp-1];
		}
		levelSelectPopup.SetActiveRecursively(false);
		levelButtonsHolder.SetActiveRecursively(false);
	}
}
