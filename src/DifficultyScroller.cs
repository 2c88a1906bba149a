/*
 * Runs a horizontal difficulty slider. While dragged, the nub follows the pointer; when released,
 * it eases toward the nearest snapper, limited to the unlocked level, and the choice is saved to
 * PlayerPrefs under "Difficulty". Stars up to the chosen index are shown, the selected label uses
 * the big font and locked labels a faded material. Nothing happens until the static isActive is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifficultyScroller : MonoBehaviour {
	
	protected GUITexture nubGUITexture;
	protected Vector2 input;
	protected Vector2 center;
	protected float nubHeight;
	
	// Touch deteciton protection variables
	protected bool beingTouched;
	protected Vector2 touchAnchor;
	protected Touch touch;
	
	protected Vector2 mousePosition2D;
	
	public float offsetX;
	public GameObject InstructionPanelObject = null;
	
	public List<GameObject> snappers;
	
	public int difficulty;
	public int lastDifficulty;
	
	public List<GUITexture> starTextures;
	
	public Font font7;
	public Font font8;
	
	public Font font10;
	public Font font12;
	
	public Font font14;
	
	public Font font20;
	public Font font24;
	
	private Font smallFont;
	private Font bigFont;
	
	private Material smallFontMaterialFaded;
	public Material font7FadedMat;
	public Material font8FadedMat;
	public Material font10FadedMat;
	public Material font12FadedMat;
	public Material font14FadedMat;
	public Material font20FadedMat;
	public Material font24FadedMat;
	
	static bool firedOnce = false;
	public static bool isActive;
	
	static int _unlockedDifficulty = 1;
	/// <summary>
	/// Setting this clears firedOnce, so the next active Update moves the nub to one below the new
	/// value.
	/// </summary>
	public static int unlockedDifficulty {
		get { return _unlockedDifficulty; }
		set { 
			_unlockedDifficulty = value;
			firedOnce = false;
		}
	}
	
	void Start()
	{
		// Fonts are picked by screen width: below 480, below 768, exactly 768, or wider. The faded
		// material always matches the small font.
		if(Screen.width < 480){
			smallFont = font7;
			bigFont = font8;
			
			smallFontMaterialFaded = font7FadedMat;
			
		}else if(Screen.width < 768){
			smallFont = font10;
			bigFont = font12;
			
			smallFontMaterialFaded = font10FadedMat;
			
		}else if(Screen.width == 768){
			smallFont = font12;
			bigFont = font14;
			
			smallFontMaterialFaded = font12FadedMat;
			
		}else{
			smallFont = font20;
			bigFont = font24;
			
			smallFontMaterialFaded = font20FadedMat;
		}
		
		// The transform is read as normalized screen space, so multiplying by the screen size
		// gives pixels to compare with touch positions.
		nubHeight = transform.localScale.y*Screen.height;
		center.x = transform.position.x*Screen.width;
		center.y = transform.position.y*Screen.height;
	}
	
	void Update()
	{
		if(isActive){
			
			#region Handle first fire here
			if(!firedOnce){
				// Starts one below the unlocked level but never under 1, e.g. unlocked 3 gives 2
				// and unlocked 1 gives 1.
				difficulty = unlockedDifficulty-1 < 1 ? 1 : unlockedDifficulty-1;
				
				PlayerPrefs.SetInt("Difficulty",difficulty);
				
				// The x expression reduces to the snapper's own x, so the nub jumps straight onto
				// it.
				transform.position = new Vector3(snappers[difficulty].transform.position.x - transform.position.x + transform.position.x, transform.position.y, transform.position.z);
				
				firedOnce = true;
			}
			#endregion
			
			center.x = transform.position.x*Screen.width;
			center.y = transform.position.y*Screen.height;
			
			#region Handle input
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				foreach(Touch t in Input.touches) {
					// A new touch is taken only while none is held, only with the instruction
					// panel hidden, and only inside a band: within half the nub's pixel height of
					// its centre and between 14% and 86% of the screen width. Later frames follow
					// that fingerId until it ends or is cancelled.
					if(beingTouched == false && t.phase == TouchPhase.Began)
					{
						// Only accept touches that happen close to the nub
						if(InstructionPanelObject.active == false &&
						   Mathf.Abs(t.position.y - center.y) < nubHeight*0.5f &&
						   t.position.x/Screen.width > 0.14f &&
						   t.position.x/Screen.width < 0.86f){
								touchAnchor = t.position;
								touch = t;
								beingTouched = true;
								
								mousePosition2D = touch.position;
						}
					}
					else if(t.fingerId == touch.fingerId)
					{
						if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
							beingTouched = false;
						else
							touch = t;
							
						mousePosition2D = touch.position;
					}
				}
			} else if(Application.platform == RuntimePlatform.WindowsEditor ||
					  Application.platform == RuntimePlatform.WindowsPlayer ||
					  Application.platform == RuntimePlatform.OSXEditor ||
					  Application.platform == RuntimePlatform.OSXPlayer ) {
				// Leaving the band keeps the mouse drag going, since only releasing the button
				// clears beingTouched.
				if(Input.GetMouseButton(0)) {
					
					// Only accept touches that happen close to the nub
					if(InstructionPanelObject.active == false){
						mousePosition2D = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
						if(Mathf.Abs(mousePosition2D.y - center.y) < nubHeight*0.5f &&
						   mousePosition2D.x/Screen.width > 0.14f &&
						   mousePosition2D.x/Screen.width < 0.86f){
							touchAnchor = mousePosition2D;
							beingTouched = true;
						}
					}
					
				} else {
					beingTouched = false;
				}
			}
			#endregion
			
			#region Move handle here
			if(beingTouched) {
				
				// The pointer x becomes a screen fraction clamped to 0.2–0.8, and the nub covers
				// 85% of the remaining gap each frame; e.g. nub at 0.5 and pointer at 0.7 gives
				// 0.67.
				mousePosition2D.x = mousePosition2D.x/Screen.width;
				
				if(mousePosition2D.x < 0.2f){
					mousePosition2D.x = 0.2f;
				}else if(mousePosition2D.x > 0.8f){
					mousePosition2D.x = 0.8f;
				}
				
				transform.position = new Vector3((mousePosition2D.x-transform.position.x)*0.85f+transform.position.x, transform.position.y, transform.position.z);
				
				for(int i=0; i<snappers.Count; i++)
				{
					snappers[i].guiText.font = smallFont;
					
					// Labels with an index up to unlockedDifficulty use the normal material, and
					// higher ones the faded material.
					if(i <= unlockedDifficulty){
						snappers[i].guiText.material = smallFont.material;
					}else{
						snappers[i].guiText.material = smallFontMaterialFaded;
					}
				}
				
			}else{
				
				//find the closest snapper and position the nub on it
				int closestObjectIndex = -1;
				float shortDistance = 1000;
				
				for(int i=0; i<snappers.Count; i++) {
					float temp = Vector2.Distance(new Vector2(snappers[i].transform.position.x, snappers[i].transform.position.y),
					                             new Vector2(transform.position.x, transform.position.y)); 
					if(shortDistance > temp){
						shortDistance = temp;
						closestObjectIndex = i;
					}
				}
				
				if(closestObjectIndex != -1){
					
					difficulty = closestObjectIndex;
					
					// Snapping past the unlocked level is pulled back to it.
					if(difficulty > unlockedDifficulty){
						difficulty = unlockedDifficulty;
					}
					
					transform.position = new Vector3((snappers[difficulty].transform.position.x - transform.position.x)*0.25f+transform.position.x, transform.position.y, transform.position.z);
					
					//if we're on a new difficulty
					if(lastDifficulty != difficulty){
						
						// PlayerPrefs is written only when the index changes, not every frame.
						lastDifficulty = difficulty;
						
						//save the difficulty to player prefs
						PlayerPrefs.SetInt("Difficulty",difficulty);
						
					}
					
					for(int i=0; i<starTextures.Count; i++){
						// Star i shows when i is at most difficulty, so difficulty 2 lights three
						// stars.
						starTextures[i].enabled = (i <= difficulty)?true:false;
					}
					
					for(int i=0; i<snappers.Count; i++)
					{
						snappers[i].guiText.font = (i == difficulty)?bigFont:smallFont;
						
						if(i <= unlockedDifficulty){
							snappers[i].guiText.material = (i == difficulty)?bigFont.material:smallFont.material;
						}else{
							snappers[i].guiText.material = smallFontMaterialFaded;
						}
					}
					
				}
				
			}
			#endregion
		}
	}
}
