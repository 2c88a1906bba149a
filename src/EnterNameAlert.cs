/*
 * Moves the alert back and forth in x between 0.845 and 0.805 at a fixed y, spending timePerBounce
 * seconds on each leg and reversing each time the timer reaches that value.
 */
using UnityEngine;

public class EnterNameAlert : MonoBehaviour {

	private const float X_MAX = 0.845f;
	private const float X_MIN = 0.805f;
	
	private float currTime = 0.0f;
	private bool isDecreasingX = true;
	private Transform myTransform;
	
	public float timePerBounce = 0.5f;
	
	void Awake() {
		myTransform = transform;
	}
	
	// Use this for initialization
	public void InitializeEnterNameAlert () {
		myTransform.position = new Vector3(X_MAX, 0.288f, 0);
		
		isDecreasingX = true;
		currTime = 0.0f;
	}
	
	public void HideEnterNameAlert() {
		transform.gameObject.active = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	    float a;
		float b;
		if(isDecreasingX){
			a = X_MAX;
			b = X_MIN;
		}
		else {
			a = X_MIN;
			b = X_MAX;	
		}
		
		// Position is linear in elapsed time; with the default 0.5 s, after 0.25 s moving left x
		// is 0.825.
		float newXPos = (currTime * (b-a) / timePerBounce) + a;
		currTime += Time.deltaTime;
		
		if(currTime >= timePerBounce){
			isDecreasingX = !isDecreasingX;
			currTime = 0.0f;
		}
		
		myTransform.position = new Vector3(newXPos, 0.288f, 0);
	}
}
