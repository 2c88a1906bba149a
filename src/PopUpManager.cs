/*
 * Holds at most one pop-up: showing one loads it by name from Resources under Prefabs/Gui/PopUps
 * and destroys any previous one, and closing when none is open only logs an error.
 */
using UnityEngine;

public class PopUpManager : MonoBehaviour {
	
	private static GameObject currentPopUp; 
	
	
	public static void ShowPopUp(string _popUpName)
	{
		if (currentPopUp != null) 
		{
			Destroy (currentPopUp);
		}
		
		currentPopUp = (GameObject)Instantiate(Resources.Load("Prefabs/Gui/PopUps/"+_popUpName));
	}
	
	// Removes the current PopUp
	public static void ClosePopUp()
	{
		if (currentPopUp) 
		{
			Destroy (currentPopUp);
			currentPopUp = null;
		}
		else 
		{
			Debug.LogError("Attempting to Destroy() currentPopUp, but it is null!");
		}
	}
	
	public static GameObject GetCurrentPopUp()
	{
		return currentPopUp;
	}
	

}
