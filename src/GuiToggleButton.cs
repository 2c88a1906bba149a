/*
 * Makes the buttons under one parent act as a radio group. Start collects every GuiToggleButton
 * under that parent. Activating one resets all of them to normal and inactive before arming
 * itself. Touches are hit-tested against the camera's GUI layer in Update.
 */
using UnityEngine;

public class GuiToggleButton : GuiButton {
	
	public bool isDefaultActive;
	public bool isCurrentlyActive;
	GuiToggleButton[] myToggleGroup;
	
	static GuiToggleButton lastButtonTouched;
	
	public override void Start() {
		base.Start();
		
		if(isDefaultActive){
			SetButtonTexture(ButtonState.armed);
		}
		
		isCurrentlyActive = isDefaultActive;
		
		Transform parent = this.transform.parent;
		// The search starts at the parent, so the group includes this button itself.
		myToggleGroup = parent.GetComponentsInChildren<GuiToggleButton>();
	}
	
	protected void ToggleAllButtonsOff() {
		foreach(GuiToggleButton button in myToggleGroup){
			button.SetButtonTexture(ButtonState.normal);
			button.isCurrentlyActive = false;
		}
	}
	
	public override void OnMouseUp() {
		// The group is cleared before this button arms itself, so exactly one stays active.
		ToggleAllButtonsOff();
		base.OnMouseUp();
		isCurrentlyActive = true;
		isClickedDown = false;
		SetButtonTexture(ButtonState.armed);
	}
	
	public override void OnMouseExit() {
		isClickedDown = false;
	}
	
	void Update() {
		if(guiTexture != null){
			bool validGuiElement = false;
		
			foreach(Touch t in Input.touches){
				GUIElement guiElement = mainCameraGuiLayer.HitTest(t.position);
			
				if(guiElement == gameObject.GetComponent<GUIElement>()){
					validGuiElement = true;
				}
				
				if(validGuiElement){
					if(t.phase == TouchPhase.Began){
						isClickedDown = true;
						downPos = t.position;
						SetButtonTexture(ButtonState.armed);
						lastButtonTouched = this;
					}
					
					if(t.phase == TouchPhase.Ended){
						// && binds tighter than ||, so when useThreshold is off, any touch ending
						// on the button activates it, even one that began elsewhere.
						if(isClickedDown && useThreshold && Vector2.Distance(t.position,downPos) < outRadius || !useThreshold){
						ToggleAllButtonsOff();
						isCurrentlyActive = true;
						Activate();
						SetButtonTexture(ButtonState.armed);
						} else {
							if(isCurrentlyActive){
								SetButtonTexture(ButtonState.armed);
							} else {
								SetButtonTexture(ButtonState.normal);
							}
						}
						isClickedDown = false;
					}
				
					// Stops at the first touch that hits this button, so any later touches this
					// frame are not examined.
					break;
				} else {
					if(t.phase == TouchPhase.Ended){
						// A touch ending off this button resets the last touched button if it was
						// armed but never became active.
						if(lastButtonTouched != null && !lastButtonTouched.isCurrentlyActive) {
							lastButtonTouched.SetButtonTexture(ButtonState.normal);
							lastButtonTouched.isClickedDown = false;
						}
					}
					
				}
			}
		}
	}
}
