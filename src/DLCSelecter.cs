/*
 * Sets the holder's DLC page directly, and each frame shows the on texture only while that page
 * equals selecterDLC.
 */
using UnityEngine;

public class DLCSelecter : MonoBehaviour {
	
	public Texture on;
	public Texture off;
	public int selecterDLC;
	public LevelSelectionHolder holder;
	
	public void GoToDLC(int dlc)
	{
		holder.dlcSelection = dlc;
	}

	void Update () {
		if(holder.dlcSelection == selecterDLC){
			guiTexture.texture = on;
		}else{
			guiTexture.texture = off;
		}
	}
}
