using UnityEngine;

/// <summary>
/// Scrollbar nub for the level list; it moves itself and the selection holder together, either by
/// dragging the nub or by swiping anywhere.
/// </summary>
public class LevelSelectionScroller : MonoBehaviour {
	
	bool scrollable = true;
	private bool _isActive = true;
	public UnlockManager unlockManager;
	LevelSelectionHolder holder;
	
	/// <summary>
	/// Showing or hiding also slides the selection holder on x over half a second: 0 when shown, -1
	/// when hidden.
	/// </summary>
	public bool isActive {
		get{return _isActive;}
		set{
			 _isActive = value;
			if(_isActive){
				guiTexture.enabled = true;
				iTween.MoveTo(unlockManager.selectionHolder, iTween.Hash("x", 0, "time", .5f));
			}
			else{
				guiTexture.enabled = false;
				iTween.MoveTo(unlockManager.selectionHolder, iTween.Hash("x", -1, "time", .5f));
			}
		}
	}
	protected GUITexture nubGUITexture;
	protected Vector2 input;
	protected Vector2 center;
	protected float nubHeight;
	protected bool beingTouched;
	protected Vector2 touchAnchor;
	protected Touch touch;
	protected Vector2 mousePosition2D;
	private bool usingBar;
	
	public float offsetY;
	public Vector2 nubOffset;
	
	// touch dLC selection thing
	
	public int currentDLC;
	public GameObject InstructionPanelObject;
		
	/// <summary>
	/// Positions are viewport fractions (0..1) while touches are pixels, so center and nubHeight
	/// are converted to pixels here.
	/// </summary>
	void Start () {
		center.x = transform.position.x*Screen.width;
		nubHeight = transform.localScale.y*Screen.height;	
		nubOffset = Vector2.zero;
		center.y = transform.position.y*Screen.height;
		holder = unlockManager.selectionHolder.GetComponent<LevelSelectionHolder>();
	} // end Start
	
	void Update() {
		if(isActive){
			// A different DLC list was picked, so the holder scrolls back to the top and the nub
			// back to .8.
			if(currentDLC != holder.dlcSelection){
				holder.transform.position = new Vector3(holder.transform.position.x, 0f, holder.transform.position.z);
				transform.position = new Vector3(center.x/Screen.width, .8f, transform.position.z);
				nubOffset = Vector2.zero;
				offsetY = .8f;
				center.y = .8f*Screen.height;
				currentDLC = holder.dlcSelection;
			}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			foreach(Touch t in Input.touches)
			{
				// Only the finger that started the drag is followed; other fingers are ignored
				// until it lifts.
				if (beingTouched) {
					if (t.fingerId == touch.fingerId) {
						if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { // we have to re-touch :(
							beingTouched = false;
						}
						else
							touch = t; // refresh the current touch only if it matches, otherwise it could be more an intent to scroll than a real slider bar touch
					}
				}else if(!InstructionPanelObject.active){
					// A touch beginning within nubHeight/1.5 pixels of the nub drags the bar; any
					// other new touch is treated as a swipe.
					if(t.phase == TouchPhase.Began && Vector2.Distance(t.position, center) <= nubHeight/1.5f) {
						// saving the offset from the thumb
						usingBar = true;
                        touchAnchor = t.position;
                        touch = t;
                        beingTouched = true;
					}
					else if(t.phase == TouchPhase.Began){
						usingBar = false;
                        touchAnchor = t.position;
                        touch = t;
                        beingTouched = true;
					}
				}
			}
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
		{		 
			// Holding the button keeps beingTouched from the press; releasing ends the drag.
			if (Input.GetMouseButton(0)) { // we are intentionally not handling right mouse clics
				if(!InstructionPanelObject.active){
					mousePosition2D = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					if (Input.GetMouseButtonDown(0) && Vector2.Distance(mousePosition2D, center) <= nubHeight/1.5f) { 
						
						usingBar = true;
						// saving the offset from the thumb
						touchAnchor = mousePosition2D;
						
						beingTouched = true;
					}
					else if(Input.GetMouseButtonDown(0) && mousePosition2D.y/Screen.height < .9f && mousePosition2D.y/Screen.height > .1f){
						usingBar = false;
						touchAnchor = mousePosition2D;
						
						beingTouched = true;
					}
				}
			} 
			else
				beingTouched = false;
		}
		
			// Each button past the first three adds 0.25 of scroll range; with 7 buttons the
			// holder can move (7-3)*0.25 = 1.0.
			float unlockManMaxY = (unlockManager.selectionButtons[holder.dlcSelection].Count-3)*(0.25f);
			// Three or fewer buttons fit without scrolling, so the nub is pinned at the top and
			// the range is zero.
			if(unlockManMaxY < 0.0f){
				transform.position = new Vector3(center.x/Screen.width, 0.8f, transform.position.z);
				scrollable = false;
				unlockManMaxY = 0.0f;
			}
			else{
				scrollable = true;
			}
		
		if (beingTouched) {
			nubOffset = Vector2.zero;
			center.y = transform.position.y*Screen.height;
			float scrollPercent;
			if (usingBar) {	
				// moving the actual buttons
				
				
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { // this is crazy, grab a new touch everytime!
					nubOffset = touch.position - center;
				}
				else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
			         || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)		 
				{		
					nubOffset = mousePosition2D - center;
				}
							
				// Bar drag: the nub follows the pointer, converted back to a 0..1 screen fraction.
				offsetY =(nubOffset.y + center.y)/Screen.height;
				
			} else {
				
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { // this is crazy, grab a new touch everytime!
					nubOffset = touch.position - touchAnchor;
				}
				else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
			         || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)		 
				{		
					nubOffset = mousePosition2D - touchAnchor;
				}
		
				// Swipe: moving the pointer up moves the nub down, so the list follows the finger.
				offsetY =(center.y - nubOffset.y)/Screen.height;
				
			}
			
			// The nub stays between .2 and .8 of screen height; scrollPercent maps that to 0..1,
			// e.g. offsetY .5 gives 0.5.
			if(offsetY > .8f){
				offsetY = .8f;
			}
			
			if(offsetY < .2f){
				offsetY = .2f;
			}
		
		scrollPercent = (offsetY - .2f)/(.8f-.2f);
			
			
		if(scrollable){
			transform.position = new Vector3(center.x/Screen.width, offsetY, transform.position.z);
		}
		else{
			transform.position = new Vector3(center.x/Screen.width, .8f, transform.position.z);
		}
			// At the top of the bar (scrollPercent 0) the holder sits at unlockManMaxY, and at the
			// bottom it sits at 0.
			unlockManager.selectionHolder.transform.position = new Vector3(unlockManager.selectionHolder.transform.position.x, (unlockManMaxY)*(1-scrollPercent), unlockManager.selectionHolder.transform.position.z);
			
		}
		// if we let go or dont touch the scrollbar but theres still size to the vector... which means we want to scroll cause its not 0
		else if(nubOffset != Vector2.zero || Input.GetAxis("Scroll") != 0){
			float scrollPercent;
			// moving the scroller to where you just touched
			if (usingBar) {					// second check isnt valid in this case
			// and here we need to subtract the initial center (knob) to get the correct offset
				offsetY = ( nubOffset.y + center.y)/Screen.height;
					
			} else {
				// for some reason the mouse box we draw and the thing our script draw are vertically mirrored, subtract so you scroll faster
				// this makes it kinda feel more natural
				offsetY =(center.y - nubOffset.y)/Screen.height;
			}
			
			if(Input.GetAxis("Scroll") != 0){
				// Wheel input is scaled down a great deal so one notch moves the nub only
				// slightly.
				offsetY = offsetY + Input.GetAxis("Scroll")*.00005f;
			}
			
			if(offsetY > .8f){
				offsetY = .8f;
			}
			
			if(offsetY < .2f){
				offsetY = .2f;
			}
			
			 scrollPercent = (offsetY - .2f)/(.8f-.2f);
			
 			transform.localPosition = new Vector3(center.x/Screen.width, offsetY, transform.position.z);
			// mover botton to accordingly...
			unlockManager.selectionHolder.transform.position = new Vector3(unlockManager.selectionHolder.transform.position.x, (unlockManMaxY)*(1-scrollPercent), unlockManager.selectionHolder.transform.position.z);
			center.y = transform.position.y*Screen.height;
			
			if(scrollable){
				transform.position = new Vector3(center.x/Screen.width, center.y/Screen.height, transform.position.z);
			}
			else{
				transform.position = new Vector3(center.x/Screen.width, .8f, transform.position.z);
			}
			
			// Each frame keeps 85% of the remaining offset, so the motion fades out until the
			// offset reaches zero.
			nubOffset.y *= .85f; // simulate gravity
		}
		
		
		
			// For swipes the anchor moves to the current pointer each frame, so nubOffset becomes
			// this frame's movement.
			if(!usingBar) {
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) { // this is crazy, grab a new touch everytime!
					touchAnchor = touch.position;
				}
				else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
			         || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)		 
				{		
					touchAnchor = mousePosition2D;
				}	
			}
		
		}
	} // end Update
} // end class LevelSelectionScroller
