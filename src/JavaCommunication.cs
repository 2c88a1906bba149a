/*
 * Keeps one instance alive across scene loads and offers static sharing calls into the Android
 * side. Each share method does nothing off Android. On Android it creates the activity-side
 * object, fetches the current Unity activity and calls the named Java method with them. It then
 * disposes all three Java references.
 */
using UnityEngine;

public class JavaCommunication : MonoBehaviour {
	
	// make this object a singleton
	private static JavaCommunication instance = null;
	
	// Use this for initialization
	void Awake () {
		// A second copy destroys its whole game object, so the first instance stays the only one.
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static void ShareGame(){
		// only execute if this is Android 
		if (Application.platform == RuntimePlatform.Android) {
            // A new Java object is built on every call; nothing is cached between shares.
            AndroidJavaObject BB = new AndroidJavaObject("com.evdador.boomblastica.BoomblasticaActivity");
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            BB.Call("shareGame",obj_Activity);
            obj_Activity.Dispose();
            cls_UnityPlayer.Dispose();
            BB.Dispose();
		}
	}
	
	public static void ShareText(string text){
		if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaObject BB = new AndroidJavaObject("com.evdador.boomblastica.BoomblasticaActivity");
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
            // Arguments go as text, then activity; shareGame passes only the activity.
            BB.Call("shareText", text, obj_Activity);
            obj_Activity.Dispose();
            cls_UnityPlayer.Dispose();
            BB.Dispose();
		}
	}
	
	
	public static void ShareTextOnPage(string text){
		if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaObject BB = new AndroidJavaObject("com.evdador.boomblastica.BoomblasticaActivity");
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");			
            BB.Call("shareTextOnPage", text,  obj_Activity);
            obj_Activity.Dispose();
            cls_UnityPlayer.Dispose();
            BB.Dispose();
		}
	}
	
}
