/*
 * Shows a message panel by switching every child of this object on, sets the label from a short
 * key or from the argument itself, and hides the panel by switching the children off again. Awake
 * stores a static instance so other code can reach the panel, and every branch of the switch also
 * calls UnlockManager.TurnOffLoading.
 */
using UnityEngine;

public class AlertPopUp : MonoBehaviour {
	
	public static AlertPopUp instance;
	public GUIText messageText;
	
	void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Only the direct children are toggled and the root object stays active, so this component
	/// keeps running while the panel is hidden.
	/// </summary>
	public void ClosePopUp(){
		foreach(Transform child in transform){
			child.gameObject.active = false;
		}
	}
	
	public void InitializePopUp(string _message){
		
		foreach(Transform child in transform){
			child.gameObject.active = true;
		}
		
		// Keys that match no case fall to default and are shown word for word, e.g. "Network down"
		// appears as written.
		switch(_message){
			case "failed":
				messageText.text = "An error occured while processing\nyour request. \nPlease try again later.";
				UnlockManager.TurnOffLoading();
				break;
			
			case "failedProduct":
				messageText.text = "An error occured while retrieving\nthe requested product. \nPlease try again later.";
				UnlockManager.TurnOffLoading();
				break;
				
			case "failedPurchase":
				messageText.text = "An error occured while purchasing\nthe requested product. \nPlease try again later.";
				UnlockManager.TurnOffLoading();
				break;
				
			case "cancelled":
				messageText.text = "Your purchase requested\nwas cancelled. \nPlease try again later.";
				UnlockManager.TurnOffLoading();
				break;
				
			case "locked":
				messageText.text = "This level is currently locked! \n\nComplete level 1 to unlock this level.";
				UnlockManager.TurnOffLoading();
				break;
				
			case "noPayment":
				messageText.text = "Your current settings prevent you\nfrom making payments!\n\nCannot purchase level at this time.";
				UnlockManager.TurnOffLoading();
				break;
			
			case "unlock":
				messageText.text = "You've just purchased a level!";
				UnlockManager.TurnOffLoading();
				break;
				
			case "downloadInProgress":
				messageText.text = "Another level is being\ndownloaded. Please wait until the\ncurrent download is finished.";
				UnlockManager.TurnOffLoading();
				break;
				
			default:
				messageText.text = _message;
				UnlockManager.TurnOffLoading();
				break;
		}
		
	}
}
