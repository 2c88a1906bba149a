/*
 * Handles the result of a global score download. On success, the raw score string goes to the
 * ScoreboardManager to draw. On failure, an error pop-up replaces any open pop-up.
 */
using UnityEngine;

public class OpenFeintScoreboard : MonoBehaviour {
	
	public void ReceiveOpenFeintScores(string scoreString) {
		ScoreboardManager sm = GameObject.Find ("/ScoreboardManager").GetComponent<ScoreboardManager>();

		sm.GatherAndDrawGlobals( scoreString );
		
		if( PopUpManager.GetCurrentPopUp() ) { PopUpManager.ClosePopUp();}
	}
	
	public void OpenFeintScoresDownloadFailed(string errorString) {
		if( PopUpManager.GetCurrentPopUp() ) { PopUpManager.ClosePopUp();}
		PopUpManager.ShowPopUp("OpenFeintError");
	}
}
