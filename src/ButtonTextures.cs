/*
 * Maps a button state to its texture: normal and armed return their fields, and any other state
 * returns null.
 */
using UnityEngine;

[System.Serializable]
public class ButtonTextures{
	public Texture normal;
	public Texture armed;
	
	public Texture this[ ButtonState state ] {
        get {
            switch (state) {
            case ButtonState.normal : return normal;
            case ButtonState.armed  : return armed;
            default                 : return null;
            }
        }
    }
}
