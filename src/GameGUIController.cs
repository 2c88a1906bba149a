/*
 * Moves an on-screen joystick to the first touch (Android, iOS) or left mouse press (Windows,
 * macOS). It only does this when retro mode is on, the game isn't paused and the press isn't on
 * the weapon-swap button. The point is stored once per press in screen fractions, and userTouching
 * stops the stick from following the finger after that. On release, both sticks are parked at
 * (2,2), outside the 0–1 range that presses map to. swapMode flips retro mode: turning it on
 * shifts the sticks one unit right, and turning it off restores the positions captured in Start.
 */
using UnityEngine;

public class GameGUIController : MonoBehaviour {
	public Transform moveStick;
	public Transform aimStick;
	public Transform weaponSwap;
	
	/// <summary>
	/// Static, so every instance shares the positions captured by whichever Start ran last;
	/// swapMode restores from these.
	/// </summary>
	static Vector3 moveDefault;
	static Vector3 aimDefault;
	static Vector3 swapDefault;
	
	bool userTouching = false;
	/// <summary>
	/// Static and forced true in Start, so each new scene begins in retro mode whatever swapMode
	/// left behind.
	/// </summary>
	static bool retroMode = false;
	
	// Use this for initialization
	void Start () {
		
		moveDefault	= moveStick.position;
		aimDefault	= aimStick.position;
		swapDefault	= weaponSwap.position;
		
		retroMode = true;
		
	}
	
	// Update is called once per frame
	void Update () {
	
	if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
		
			// Only the first touch is tested against the swap button, so a second finger on it
			// does not block placing the stick.
			if (Input.touches.Length > 0 && retroMode && !TSGSystem.isPaused && !weaponSwap.GetComponent<GuiButton>().HitTest(new Vector2(Input.touches[0].position.x, Input.touches[0].position.y))) {
					foreach(Touch aTouch in Input.touches){
						// Only the first qualifying touch places the stick; userTouching stays
						// true until release, so later touches and finger movement are ignored.
						if (!userTouching) {
							float x = aTouch.position.x;
							float y = aTouch.position.y;
							
							Vector3 pos = this.moveStick.position;
							// Pixels are divided by the screen size, e.g. a touch at (540, 960) on
							// a 1080x1920 screen gives (0.5, 0.5).
							pos.x = x / Screen.width;
							pos.y = y / Screen.height;
							this.moveStick.position = pos;
							userTouching = true;
						}
					}
			} else {
						if (retroMode) {
							if (userTouching && Input.touches.Length > 0){
								// Returning here keeps the stick where it was while the held
								// finger is over the swap button, so swapping weapons does not
								// reset the joystick.
								if (weaponSwap.GetComponent<GuiButton>().HitTest(new Vector2(Input.touches[0].position.x,Input.touches[0].position.y))){
									return;
								}
							}
							userTouching = false;
							Vector3 pos = this.moveStick.position;
							// Parks both sticks at (2,2) until the next press.
							pos.x = 2.0f;
							pos.y = 2.0f;
							moveStick.position = pos;
							aimStick.position = pos;
						}
			}
		}
		
	  if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) {
			
			if (Input.GetMouseButton(0) && retroMode && !TSGSystem.isPaused && !weaponSwap.GetComponent<GuiButton>().HitTest(new Vector2(Input.mousePosition.x, Input.mousePosition.y))) {

						if (!userTouching) {
							
							
							float x = Input.mousePosition.x;
							float y = Input.mousePosition.y;
							
							Vector3 pos = this.moveStick.position;
							pos.x = x / Screen.width;
							pos.y = y  / Screen.height;
							this.moveStick.position = pos;
							userTouching = true;
						}
						
			} else {
						if (retroMode) {
							if (userTouching){
								if (weaponSwap.GetComponent<GuiButton>().HitTest(new Vector2(Input.mousePosition.x,Input.mousePosition.y))){
									return;
								}
							}
							userTouching = false;
							Vector3 pos = this.moveStick.position;
							pos.x = 2.0f;
							pos.y = 2.0f;
							moveStick.position = pos;
							aimStick.position = pos;
						}
			}
		}
	}
	
	public void swapMode(){
		
		if (!retroMode) {
			retroMode = true;
			// Entering retro mode shifts both sticks one unit right of where they are now, rather
			// than back to the saved defaults.
			Vector3	pos = this.aimStick.position;
				pos.x = pos.x+1.0f;
				this.aimStick.position = pos;
			
				Vector3 mpos = this.moveStick.position;
					mpos.x += 1.0f;
					this.moveStick.position = mpos;
		} else {
			retroMode = false;
			// Leaving retro mode puts all three controls back where Start found them.
			aimStick.position = aimDefault;
			moveStick.position = moveDefault;
			
			weaponSwap.position = swapDefault;
		}
	}
}
