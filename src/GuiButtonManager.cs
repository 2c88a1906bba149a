/*
 * For every touch that ends or is cancelled, casts a ray from guiCamera through the touch point
 * and sends "Activate" to the object whose collider is hit.
 */
using UnityEngine;

public class GuiButtonManager : MonoBehaviour {
	
	public Camera guiCamera;
	
	// Update is called once per frame
	private void Update () {
		foreach(Touch touch in Input.touches)
		{
			if((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
			{
				// Check to see if the ray intersects with any objects
				Ray ray = guiCamera.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
					hit.collider.gameObject.SendMessage("Activate");
				}
			}
		}
	}
}
