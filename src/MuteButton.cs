/*
 * Keeps a mute setting in PlayerPrefs under "mute" and applies it to the game's audio. Awake reads
 * the stored value and, when it is nonzero, mutes the title singleton's source and the listed
 * scene sources, swaps in the muted texture and turns off AudioListeners. A click, or a touch that
 * ends over this element, calls ToggleMute, which flips the state both ways and also sets
 * SongManager.muted. Update relies on the GUILayer that Start finds.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour {

	public Texture mutedTexture;
	public Texture notMutedTexture;
	public AudioSource[] currentSceneAudios;
	
	/// <summary>
	/// 0 means sound on and any other value means muted, matching the value stored in PlayerPrefs.
	/// </summary>
	int mute;
	GUILayer mainCameraGuiLayer;
	
	// Use this for initialization
	void Awake () {
		// The default of 0 applies when the key was never saved, so a first run starts unmuted and
		// the texture set in the scene is kept.
		mute = PlayerPrefs.GetInt("mute", 0);
		if(mute != 0){
			if(TitleAudioSingleton.Instance != null)
                TitleAudioSingleton.Instance.GetComponent<AudioSource>().mute = true;
			GetComponent<GUITexture>().texture = mutedTexture;
			
			Camera.mainCamera.GetComponent<AudioListener>().enabled = false;
			
			// Besides Camera.mainCamera, each object tagged MainCamera that has an AudioListener
			// is turned off too; objects without one are skipped.
			GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
			foreach (GameObject curCam in cameras) {
				if (curCam.gameObject.GetComponent<AudioListener>() != null) {
					curCam.gameObject.GetComponent<AudioListener>().enabled = false;
				}
			}
			
			if(currentSceneAudios.Length > 0){
				for(int i = 0; i < currentSceneAudios.Length; i++)
				{
					currentSceneAudios[i].mute = true;
				}
			}
		}
	} // end Awake

	void OnMouseDown()
	{
		ToggleMute();

	} // end OnMouseDown

	void Start()
	{
		// The last camera in Camera.allCameras that has a GUILayer is kept; if none has one, the
		// field stays null.
		foreach(Camera c in Camera.allCameras)
		{
			if(c.GetComponent<GUILayer>() != null)
			{
				mainCameraGuiLayer = c.GetComponent<GUILayer>();
			}
		}
	} // end Start

    void Update()
    {
		foreach(Touch t in Input.touches) {
			// Each touch is hit-tested on its own, and a toggle happens only when a touch over
			// this element ends, so holding a finger down does nothing.
			GUIElement check = mainCameraGuiLayer.HitTest(t.position);
			if (check == gameObject.GetComponent<GUIElement>() && t.phase == TouchPhase.Ended)
            {
                ToggleMute();
            }
        }
    } // end update 

	void ToggleMute()
	{
		if(mute == 0){
			
			mute = 1;
			GetComponent<GUITexture>().texture = mutedTexture;
			PlayerPrefs.SetInt("mute", 1);
			
			if(TitleAudioSingleton.Instance != null)
                TitleAudioSingleton.Instance.GetComponent<AudioSource>().mute = true;
			if(currentSceneAudios.Length > 0){
				for(int i = 0; i < currentSceneAudios.Length; i++)
				{
					currentSceneAudios[i].mute = true;
				}
			}
			SongManager.muted = true;
			Camera.mainCamera.GetComponent<AudioListener>().enabled = false;
			
			GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
			foreach (GameObject curCam in cameras) {
				if (curCam.gameObject.GetComponent<AudioListener>() != null) {
					curCam.gameObject.GetComponent<AudioListener>().enabled = false;
				}
			}
        } else {
			
			
			mute = 0;
			GetComponent<GUITexture>().texture = notMutedTexture;
			PlayerPrefs.SetInt("mute", 0);
			
			if(TitleAudioSingleton.Instance != null)
                TitleAudioSingleton.Instance.GetComponent<AudioSource>().mute = false;
			if(currentSceneAudios.Length > 0){
				for(int i = 0; i < currentSceneAudios.Length; i++)
				{
					currentSceneAudios[i].mute = false;
				}
			}
			SongManager.muted = false;
			
			Camera.mainCamera.GetComponent<AudioListener>().enabled = true;
			
			GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
			foreach (GameObject curCam in cameras) {
				if (curCam.gameObject.GetComponent<AudioListener>() != null) {
					curCam.gameObject.GetComponent<AudioListener>().enabled = true;
				}
			}
        }
		
    } // end ToggleMute
	
	/// <summary>
	/// Only a nonzero value acts, turning off the main camera's listener; zero leaves the listener
	/// as it is.
	/// </summary>
	public static void CheckMuteOnLevelStart(int pMute) {
        if(pMute != 0)
        {
			Camera.mainCamera.GetComponent<AudioListener>().enabled = false;
        }
    }
} // end class MuteButton
