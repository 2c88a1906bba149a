/*
 * Switches its own game object off as soon as it wakes.
 */
using UnityEngine;

public class DisableOnAwake : MonoBehaviour {
	
	void Awake(){
		gameObject.active = false;
	}
}
