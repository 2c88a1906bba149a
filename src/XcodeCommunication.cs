/*
 * Forwards game calls to native iOS functions linked into the app itself: timers and counters,
 * leaderboard queries and score submission, social sharing, and screen dimming. Each public
 * wrapper calls its matching extern function only when the app runs as an iPhone player. On any
 * other platform the wrappers do nothing, except that the text-share method still rewrites its
 * text and the score-submit method still logs.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Every member is static, so callers never need an instance of this component.
/// </summary>
public class XCodeCommunication : MonoBehaviour  {

	
	#region DLL Imports
	/// <summary>
	/// "__Internal" makes the runtime resolve these symbols from native code statically linked into
	/// the iOS app, so they exist only in an iOS build; the platform checks below keep them from
	/// being called elsewhere.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _incrementWeaponChoiceTimer (string weaponChoice, string altWeapon);
	
	[DllImport ("__Internal")]
	private static extern void _incrementTouchChoiceTimer (string touchChoice);
	
	[DllImport ("__Internal")]
	private static extern void _sendReleaseFocusMessage ();
	
	[DllImport ("__Internal")]
	private static extern void _gatherOpenFeintLeaderboardInfo (int leaderboardId);
	
	[DllImport ("__Internal")]
	private static extern void _cancelRequestForPreviousLeaderboardInfo ();
	
	[DllImport ("__Internal")]
	private static extern void _fbDefaultShare (string link);
	
	[DllImport ("__Internal")]
	private static extern void _fbShareWithScore (float score, int level);
	
	[DllImport ("__Internal")]
	private static extern void _fbShareWithText (string text, bool shareToBoom);
	
	[DllImport ("__Internal")]
	private static extern void _incrementTwitterShareCounter ();
	
	[DllImport ("__Internal")]
	private static extern void _recordLevelAndDifficultyChoice (int level, int difficulty);
	
	[DllImport ("__Internal")]
	private static extern void _setAutoDimScreen (bool shouldDim);
	
	[DllImport ("__Internal")]
	private static extern void _launchOpenFeintLogin();
	
	[DllImport ("__Internal")]
	private static extern void _showGameCenterLeaderboard();
	
	[DllImport ("__Internal")]
	private static extern void _sendGameCenterScore( long score, string leaderboard );
	
	[DllImport ("__Internal")]
	private static extern void _retrieveGameCenterScores();
	
	#endregion
	
	/// <summary>
	/// A public, writable static that no method in this class reads; callers may pass it to a share
	/// call.
	/// </summary>
	public static string boomblasticaLink = "http://game.example/";
	
	/// <summary>
	/// String arguments are marshalled to the native side as C strings.
	/// </summary>
	static public void IncrementWeaponChoiceTimer(string weaponChoice, string altWeapon){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_incrementWeaponChoiceTimer(weaponChoice, altWeapon);
	}
	
	static public void IncrementTouchChoiceTimer(string touchChoice){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_incrementTouchChoiceTimer (touchChoice);
	}
	
	static public void SendReleaseFocusMessage(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_sendReleaseFocusMessage();
	}
	
	
	/// <summary>
	/// Identifies the leaderboard by integer id, unlike SendGameCenterScore, which names it by
	/// string.
	/// </summary>
	static public void GatherLeaderboardInfo(int leaderboardId){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_gatherOpenFeintLeaderboardInfo(leaderboardId);
	}
	
	static public void CancelRequestForPreviousLeaderboardInfo(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_cancelRequestForPreviousLeaderboardInfo();
	}
	
	static public void DefaultFacebookShare(string link){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_fbDefaultShare (link);
	}
	
	/// <summary>
	/// The score and level pass through unchanged, with no rounding or range check here.
	/// </summary>
	static public void FacebookShareWithScore(float score, int level){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_fbShareWithScore(score, level);
	}
	
	static public void FacebookShareWithText(string text, bool shareToBoom){
		// Every occurrence is tagged once, and the replacement runs on all platforms, before the
		// platform check. A null text throws here even off iOS. Text that already holds
		// "@Boomblastica" keeps a single tag.
		if(text.Contains ("Boomblastica")){
			// For example, "@Boomblastica and Boomblastica" first becomes "Boomblastica and
			// Boomblastica", then "@Boomblastica and @Boomblastica". Both Contains and Replace are
			// case-sensitive, so lowercase "boomblastica" is left alone.
			text = text.Replace ("@Boomblastica", "Boomblastica").Replace ("Boomblastica", "@Boomblastica");
		}
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_fbShareWithText(text, shareToBoom);
	}
	
	static public void IncrementTwitterShareCounter(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_incrementTwitterShareCounter();
	}
	
	static public void RecordLevelAndDifficultyChoice(int level, int difficulty){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_recordLevelAndDifficultyChoice (level, difficulty);
	}
	
	static public void SetAutoDimScreen(bool shouldDim){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_setAutoDimScreen(shouldDim);
	}
	
	static public void LaunchOpenFeintLogin(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_launchOpenFeintLogin();
	}
	
	static public void LaunchGameCenterLeaderboard(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_showGameCenterLeaderboard();
	}
	
	/// <summary>
	/// The log runs on every platform before the check, so the leaderboard name is printed even
	/// when nothing is sent; the score is a 64-bit long on both sides of the call.
	/// </summary>
	static public void SendGameCenterScore(long score, string leaderboard){
		Debug.Log ("SendGameCenterScore() leaderboard: " + leaderboard);
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_sendGameCenterScore( score, leaderboard );
	}
	
	/// <summary>
	/// Returns nothing, and no retrieved scores come back through this call.
	/// </summary>
	static public void RetrieveGameCenterScores(){
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			_retrieveGameCenterScores();
	}
}
