/*
 * Switches this element's texture between its on and off images.
 */
using UnityEngine;

public class InfoDot : MonoBehaviour {

	public Texture off;
	public Texture on;
	
	public void toggle(bool turnOn){
		if(turnOn){
			guiTexture.texture = on;
		} else {
			guiTexture.texture = off;
		}
	}

}
