/*
 * Shows an instructions overlay by activating this object's children, either on first launch or
 * when ShowInstructionPanel is called, and hides it on the next tap or mouse release. Platforms
 * other than Android and iPhone use webInstructions as the panel texture. The hide handler is
 * attached only after a fixed-update wait, so input in the frame that opened the panel does not
 * close it.
 */
using UnityEngine;
using System.Collections;

public class InstructionsPanel : MonoBehaviour {
	private delegate void InputDetection();
  	private event InputDetection inputDetectionEvent;

	public GuiButton instructionGuiButton;
	public GameObject mainPanel;
	public Texture2D webInstructions;

	// Use this for initialization
	void Awake () {
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			mainPanel.guiTexture.texture = webInstructions;
		}
	}

	void Start () {
		// GetInt returns 0 when the key is absent, so the panel is forced once and the flag is
		// then set to 1.
		if(PlayerPrefs.GetInt("hasForcedInstructions") == 0) { 
			ShowInstructionPanel();
			PlayerPrefs.SetInt("hasForcedInstructions", 1);
		}
	}

	// Update is called once per frame
	void Update () {
		// Only iPhone reads touches that have just begun; every other platform, Android included,
		// uses a release of the left mouse button.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			foreach(Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Began && inputDetectionEvent != null) {
					inputDetectionEvent();	
				}
			}
		} else {
			if(Input.GetMouseButtonUp(0) && inputDetectionEvent != null) {
				inputDetectionEvent();	
			}
		}
	}
	
	public void ShowInstructionPanel() 	{
		foreach(Transform child in this.transform) {
			child.gameObject.active = true;
		}

		StartCoroutine("AssignInputDetection");

	}

	public void HideInstructionPanel()	{
		foreach(Transform child in this.transform){
			child.gameObject.active = false;
		}
		// The handler is unsubscribed here, so input does nothing until the panel is shown again.
		inputDetectionEvent -= HideInstructionPanel;
		instructionGuiButton.ResetState();
	}

	IEnumerator AssignInputDetection() {
		yield return new WaitForFixedUpdate();
		inputDetectionEvent += HideInstructionPanel;
	}
}
