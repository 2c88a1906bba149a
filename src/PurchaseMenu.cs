/*
 * Opens a purchase popup for a level key. InitializePopup stores the key, then shows the popup
 * right away in the editor or on one specific device model; on other devices it starts the billing
 * check through IABAndroid instead. ShowPurchaseMenu looks up the level's picture and display name
 * in two dictionaries filled in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseMenu : MonoBehaviour {
	
	private string androidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public GameObject popUp;
	public GUIText purchaseText;
	public GUITexture levelPic;
	/// <summary>
	/// Both dictionaries use the same level keys, and a key missing from either one throws
	/// KeyNotFoundException in ShowPurchaseMenu.
	/// </summary>
	public Dictionary<string, string> levelToNameDict = new Dictionary<string, string>();
	public Dictionary<string, string> levelToPicDict = new Dictionary<string, string>();
	public GuiButton confirmButton;
	private string levelToPurchase;
	
	void Awake() {
		levelToNameDict.Add("TSG_3", "Oogie Boogie");
		levelToNameDict.Add("TSG_4", "Winter Wonderland");
		
		levelToPicDict.Add("TSG_3", "Level3Pic");
		levelToPicDict.Add("TSG_4", "Level4Pic");
	}
	
	public void ClosePopUp()
	{
		popUp.SetActiveRecursively(false);
	} // end ClosePopUp
	
	public void InitializePopup(string _levelName){	
		levelToPurchase = _levelName;
		if(Application.platform == RuntimePlatform.WindowsEditor ||
		   Application.platform == RuntimePlatform.OSXEditor)
		{
			ShowPurchaseMenu();
			return;
		}
		
		if(SystemInfo.deviceModel != "Amazon Kindle Fire")
		{
			// we dont check it is not being "undefined in this execution wher the dependency wont show up
			IABAndroid.init (androidKey);
			// and now let the user purchase a thing!
			IABAndroid.startCheckBillingAvailableRequest();
		}else
		{
			ShowPurchaseMenu();	
		}
	}
		
	public void ShowPurchaseMenu()
	{
		// The confirm button gets the key so the confirm step knows which level is being bought.
		confirmButton.stringVariable = levelToPurchase;
		popUp.SetActiveRecursively(true);
		// The texture loads from the Resources folder LevelSelectionPics under the mapped name.
		levelPic.texture = (Texture)Resources.Load("LevelSelectionPics/"+levelToPicDict[levelToPurchase], typeof(Texture));
		purchaseText.text = "Purchasing: \n"+levelToNameDict[levelToPurchase]+" Level\nfor $0.99";
	}
		
} // end class PurchaseMenu
