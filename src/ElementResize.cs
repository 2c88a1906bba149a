/*
 * Rescales this object once at startup: y is multiplied by the camera aspect divided by 0.75, and
 * with dontScaleDown both axes also grow by 768/Screen.width.
 */
using UnityEngine;

public class ElementResize : MonoBehaviour {
	
	GUITexture myTexture;
	
	Transform myTransform;
	
	public bool dontScaleDown = false;
	
	void Awake() {
		myTransform = transform;
	}
	
	/// <summary>
	/// Each call multiplies the current scale, so calling it again compounds the change.
	/// </summary>
	public void Start () {
		if (dontScaleDown) {
			if (Screen.width <= 768) {
				// A width of 384 gives a factor of 2; screens wider than 768 keep their scale.
				myTransform.localScale = new Vector3(myTransform.localScale.x  * (768f / Screen.width),  myTransform.localScale.y * Camera.main.aspect / (3f/4f) * (768f / Screen.width), myTransform.localScale.z);
			}
		} else {
			myTransform.localScale = new Vector3(myTransform.localScale.x,  myTransform.localScale.y * Camera.main.aspect / (3f/4f), myTransform.localScale.z);
		}
	}

}
