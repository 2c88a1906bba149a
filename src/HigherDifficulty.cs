/*
 * Sets a difficulty button's textures from TSGSystem.difficulty at Start: 0 shows medium, 1
 * hard, 2 crazy, and 3 crazy but always disabled and darkened.
 */
using UnityEngine;

public class HigherDifficulty : MonoBehaviour {
	public Texture med;
	public Texture medDown;
	public Texture hard;
	public Texture hardDown;
	public Texture crazy;
	public Texture crazyDown;

	public bool checkForUnlocked;
	// Use this for initialization
	void Start () {
		GuiButton button = GetComponent<GuiButton>();
		
		if(button != null){

		
			switch(TSGSystem.difficulty){
				case 0:
					button.guiTexture.texture = med;
					button.textures.normal = med;
					button.textures.armed = medDown;
				break;
				case 1:
					// With checkForUnlocked, the button is locked when the current difficulty is
					// above the record for the loaded scene. E.g. difficulty 2 with a record of 1
					// locks it. HighScore writes that record under ToLevelLoader.levelToLoad, so
					// the lock only lifts when both name the same level.
					if(checkForUnlocked && TSGSystem.difficulty > PlayerPrefs.GetInt(Application.loadedLevelName + "_HighestDifficulty")){
										//if you can select "hard" but the highest difficulty you've played is 0, then you're trying that "hack" lol.
						button.enabled = false;
						// Multiplies the texture colour to a quarter brightness to mark it locked.
						button.guiTexture.color = new Color(0.25f,0.25f,0.25f,1.0f);
					}
					// Textures are still assigned when locked, so a disabled button shows the
					// right art.
					button.guiTexture.texture = hard;
					button.textures.normal = hard;
					button.textures.armed = hardDown;
				break;
				case 2:
					if(checkForUnlocked && TSGSystem.difficulty > PlayerPrefs.GetInt(Application.loadedLevelName + "_HighestDifficulty")){
						button.enabled = false;
						button.guiTexture.color = new Color(0.25f,0.25f,0.25f,1.0f);
					}
					button.guiTexture.texture = crazy;
					button.textures.normal = crazy;
					button.textures.armed = crazyDown;
				break;
				case 3:
					button.enabled = false;
					button.guiTexture.color = new Color(0.25f,0.25f,0.25f,1.0f);
					button.guiTexture.texture = crazy;
					button.textures.normal = crazy;
					button.textures.armed = crazyDown;
				break;
			}
		}
	}
}
