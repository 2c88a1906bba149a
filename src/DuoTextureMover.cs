/*
 * Scrolls two copies of a background tile in a loop. The second copy is placed directly after the
 * first, both move by the same offset each frame, and whichever has scrolled out is moved to sit
 * after the other. mainBG records which copy jumps next, so the two alternate. Vertical mode moves
 * along negative z; horizontal mode moves along positive x, measured against the main camera.
 */
using UnityEngine;

public class DuoTextureMover : MonoBehaviour {
	
	public float offsetV;
	public float offsetH;
	public GameObject tex;
	public GameObject tex2;
	protected float tilesPerSec;
	protected int mainBG;
	public float worldSpeedMulti = 1f;
	public bool isVertical = true;
	
	void Start () {
		tex2.transform.localScale = tex.transform.localScale;
		tex2.transform.position = tex.transform.position;
		
		// Place the second texture right next to the first one
		if(isVertical){
			Vector3 pos = tex2.transform.position;
			pos.z = tex.transform.position.z + tex.transform.localScale.z;
			tex2.transform.position = pos;
		}else{
			Vector3 pos = tex2.transform.position;
			pos.x = tex.transform.position.x - tex.transform.localScale.x;
			tex2.transform.position = pos;
		}
		
		if(worldSpeedMulti != 0){
			if(isVertical){
				// Speed is worldSpeedMulti divided by the world scroll speed, times the tile
				// length; e.g. multiplier 2, world speed 4 and tile length 10 give 5 units per
				// second. A multiplier of 0 gives no movement.
				tilesPerSec = worldSpeedMulti/TSGSystem.GetWorldScrollSpeed()*tex.transform.localScale.z;
			}else{
				tilesPerSec = worldSpeedMulti/TSGSystem.GetWorldScrollSpeed()*tex.transform.localScale.x;
			}
		}else{
			tilesPerSec = 0;
		}
	}
	
	void Update () {
		if(isVertical){
			offsetV = tilesPerSec*Time.deltaTime;
		}else{
			offsetH = tilesPerSec*Time.deltaTime;
		}
		
		tex.transform.position = new Vector3(tex.transform.position.x + offsetH, tex.transform.position.y, tex.transform.position.z - offsetV);
		// The second tile takes the first tile's y, keeping both at one height.
		tex2.transform.position = new Vector3(tex2.transform.position.x + offsetH, tex.transform.position.y, tex2.transform.position.z - offsetV);
		
		// Move whichever texture left the view behind the other one
		if(isVertical){
			// A vertical tile wraps once its z falls below minus half its length.
			if(tex.transform.position.z < -0.5f*tex.transform.localScale.z && mainBG == 0){
				Vector3 pos = tex.transform.position;
				pos.z = tex2.transform.position.z + tex2.transform.localScale.z;
				tex.transform.position = pos;
				mainBG = 1;
			}else if(tex2.transform.position.z < -0.5f*tex2.transform.localScale.z && mainBG == 1){
				Vector3 pos = tex2.transform.position;
				pos.z = tex.transform.position.z + tex.transform.localScale.z;
				tex2.transform.position = pos;
				mainBG = 0;
			}
		}else{
			float camX = Camera.main.transform.position.x;
			
			if(tex.transform.position.x > tex.transform.localScale.x + camX && mainBG == 0){
				Vector3 pos = tex.transform.position;
				pos.x = tex2.transform.position.x - tex2.transform.localScale.x;
				tex.transform.position = pos;
				mainBG = 1;
			}else if(tex2.transform.position.x > tex2.transform.localScale.x + camX && mainBG == 1){
				Vector3 pos = tex2.transform.position;
				pos.x = tex.transform.position.x - tex.transform.localScale.x;
				tex2.transform.position = pos;
				mainBG = 0;
			}
		}
	}
}
