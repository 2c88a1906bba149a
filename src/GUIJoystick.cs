using UnityEngine;

public class GUIJoystick : MonoBehaviour {
	
	protected Vector2 input;
	protected Vector2 center;
	protected float nubRange;
	protected float nubWidth;
	protected float nubHeight;
	
	// Touch deteciton protection variables
	protected bool beingTouched;
	protected Vector2 touchAnchor;
	protected Touch touch;
	
	protected Vector2 mousePosition2D;
	
	protected float myOffsetY;
	
	void Start()
	{
		// Screen y maps to the local z axis, and later positions use that plane.
		center.x = transform.position.x;
		center.y = transform.position.z;
		
		Sprite s = GetComponent<GameSpriteGUI>().mySprite;
		nubWidth = s.width;
		nubHeight = s.height;
		// Drag reach in screen units; the nub travels at most half of it.
		nubRange = 140f*TSGSystem.platformSizeScale;
	}
	
	void Update()
	{

#region Handle input
		// Input is processed on top of the center point so it is possible
		// to drag the nub on top of the anchor. If the nub is instead center
		// on the anchor, the nub will always be drawn to the same side of the
		// anchor, which feels a little weird and I think it would be better this way.
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			foreach(Touch t in Input.touches) {
				if(beingTouched == false) {
					// Only accept touches that happen close to the nub
					if(t.phase == TouchPhase.Began && Vector2.Distance(t.position, center) <= nubWidth/1.5) {
						
						touchAnchor = t.position;
						touch = t;
						beingTouched = true;
					}
				} else if(t.fingerId == touch.fingerId) {
					if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
						beingTouched = false;
					else
						touch = t;
				}
			}
		} else if(Application.platform == RuntimePlatform.WindowsEditor ||
				  Application.platform == RuntimePlatform.WindowsPlayer ||
				  Application.platform == RuntimePlatform.OSXEditor ||
				  Application.platform == RuntimePlatform.OSXPlayer ) {
			if(Input.GetMouseButton(0)) {
				
				// Only accept touches that happen close to the nub
				mousePosition2D = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				// Unlike touch, the mouse must press down on the nub; holding outside it does
				// nothing.
				if(Input.GetMouseButtonDown(0) && Vector2.Distance(mousePosition2D, center) <= nubWidth/1.5) {
					touchAnchor = mousePosition2D;
					beingTouched = true;
				}
			} else {
				beingTouched = false;
			}
		}
#endregion
		
#region Handle nub movement here
		if(beingTouched) {
			Vector2 delta = Vector2.zero;
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				delta = touch.position - touchAnchor;
			} else if(Application.platform == RuntimePlatform.WindowsEditor ||
					  Application.platform == RuntimePlatform.WindowsPlayer ||
					  Application.platform == RuntimePlatform.OSXEditor ||
					  Application.platform == RuntimePlatform.OSXPlayer ) {
				delta = mousePosition2D - touchAnchor;
			}
			
			// Clamp it and calculate input
			if(delta.magnitude > nubRange/2f) {
				delta.Normalize();
				input = delta;
				delta *= nubRange/2f;
			} else {
				input = delta/(nubRange/2f);
			}
		
			// Finaly update Nub Position and touchAnchor position
			transform.localPosition = new Vector3(center.x + delta.x, 25, center.y + delta.y);
		} else {
			transform.localPosition = new Vector3(center.x, 25, center.y);
			
			// Falls back to the axis inputs when nothing holds the nub.
			input.x = Input.GetAxis("Horizontal");
			input.y = Input.GetAxis("Vertical");
		}
#endregion
		
	}
	
	// Accessor methods for getting the states of the nub when required
	public Vector2 GetInput()
	{
		return input;
	}
	public bool IsBeingTouched()
	{
		return beingTouched;
	}
}
