/*
 * Bridges Unity to a Java object on Android: Awake creates it and fetches the current activity,
 * and the other methods pass that activity along on each call, doing nothing on other platforms.
 */
using UnityEngine;

public class WasabiCaller : MonoBehaviour {

	public bool init;
	AndroidJavaObject jo;
	AndroidJavaObject unityObject;
	
	// Use this for initialization
	public void Awake () {

 		if(Application.platform == RuntimePlatform.Android) {
			jo = new AndroidJavaObject("com.evdador.boomblasticawasabi.BoomblasticaApplication");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			unityObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
			Debug.Log("should be activating wasabi");
			// The Java object is created either way; init only decides whether the init call runs
			// here.
			if(init) {
				jo.Call("initWasabi", unityObject);
			}
		}
	}
	
	public void WasabiActivate (string action) {
		if(Application.platform == RuntimePlatform.Android ){
			// Unknown action strings match no case and make no call.
			switch (action)
			{
				case "up":
					jo.Call("voteUpWasabi", unityObject);
					break;
				case "down":
					jo.Call("voteDownWasabi", unityObject);
					break;
				case "show":
					jo.Call("showWasabi", unityObject);
					break;
			}	
		} 
	}

	public bool hasBeenRated() {
		// The && short-circuits, so off Android this returns false without touching jo.
		return Application.platform == RuntimePlatform.Android && jo.Call<bool>("hasVoted", unityObject);
	}
}
