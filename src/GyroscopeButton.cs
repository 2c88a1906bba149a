/*
 * Shows and flips the gyroscope flag kept by InputOptionManager. The texture always mirrors that
 * stored flag and is refreshed on enable and after each toggle. A mouse press or a touch ending
 * over the element toggles it, and switching it on also shows the accelerometer GUI.
 */
using UnityEngine;

//just like typical toggle button, but has weird logic to check bool not texture.

public class GyroscopeButton : MonoBehaviour {
	
	
	public Texture gyroscopeOnTex;
	public Texture gyroscopeOffTex;
	
	GUITexture myGuiTexture;
	GUILayer mainCameraGuiLayer;
	
	void Awake(){
		// If several cameras have a GUILayer, the last one listed is used.
		foreach(Camera c in Camera.allCameras){
			if(c.GetComponent<GUILayer>() != null) {
				mainCameraGuiLayer = c.GetComponent<GUILayer>();
			}
		}
		
		myGuiTexture = GetComponent<GUITexture>();
		
		
	}
	
	void OnEnable(){
		UpdateTexture();
	}
	
	void OnMouseDown(){
		ToggleGyroscope();
	}
	
	void ToggleGyroscope(){
		InputOptionManager.ToggleGyroscopeIsOn();
		
		UpdateTexture();
		
		if(InputOptionManager.GetIsGyroscopeOn()){
			TSGSystem.GetInstance().ShowAccelerometerGUI(true);
		}
		
			
	}
	
	void UpdateTexture(){
		if (InputOptionManager.GetIsGyroscopeOn()) {
			myGuiTexture.texture = gyroscopeOnTex;
		} else {
			myGuiTexture.texture = gyroscopeOffTex;
		}
	}
	
	void Update(){
			

			foreach(Touch t in Input.touches){
		GUIElement guiElement = mainCameraGuiLayer.HitTest(t.position);
			
				if(guiElement == gameObject.GetComponent<GUIElement>()){
					// Toggles once per touch, when it ends over this element.
					if(t.phase == TouchPhase.Ended){
						ToggleGyroscope();
						
					}
		
				}
			}
	}
}
