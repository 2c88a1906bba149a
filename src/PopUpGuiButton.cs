/*
 * Closes the current popup through PopUpManager.ClosePopUp, either on a mouse-up or through touch
 * handling that arms the button when a touch begins over it and fires when the touch is released.
 */
using UnityEngine;


public class PopUpGuiButton : GuiButton
{
	public override void OnMouseUp()
	{
        PopUpManager.ClosePopUp();
	} // end OnMouseUp

    void Update()
    {
		if(guiTexture != null)
		{
	        bool overGUI = false; 
	
	
			foreach(Touch t in Input.touches) {
				GUIElement check = mainCameraGuiLayer.HitTest(t.position);
				if (check == gameObject.GetComponent<GUIElement>())
	            {
					overGUI = true;
	            }
				if(overGUI)
				{
					if(t.phase == TouchPhase.Began) {
						isClickedDown = true;
						downPos = t.position;
						SetButtonTexture(ButtonState.armed);
					}
					
					if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					    // With the threshold on, the release must follow a Began over this button
					    // and land within outRadius of downPos; with it off, any release over the
					    // button closes the popup.
					    if( (isClickedDown && useThreshold && (Vector2.Distance(t.position, downPos) < outRadius)) || !useThreshold) {
								PopUpManager.ClosePopUp();
					    }
						SetButtonTexture(ButtonState.normal);
					}	
					// Only the first touch found over the button is handled; touches before it
					// that missed have already reset the texture and the armed state.
					break; // we found the one touch over us :)
            	}
				else
				{
	            	SetButtonTexture(ButtonState.normal); // normaln texture :)
            		isClickedDown = false;
				}
			}
		}
    } // end update


} // end class PopUpGuiButton
