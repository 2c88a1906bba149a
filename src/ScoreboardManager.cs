/*
 * Fills a two-view high score board: global scores fetched as an Android Java list, and local
 * scores kept in player prefs for each level. ParseAndroidHighScores flattens the Java list into a
 * colon- and comma-separated string, and GatherAndDrawGlobals splits it back into rows. Local
 * scores are read as parallel arrays keyed by the level name. Each draw clears its columns and
 * difficulty stars, writes even rows into the column texts, hands odd rows to an alternater and
 * places one star per row. The static isGlobal flag and the hasDrawn flags decide which draw may
 * run and whether a view is rebuilt or reused.
 */
using UnityEngine;
// parse high score keys (name & score) from high score list
// populate them to scores board
public class ScoreboardManager : MonoBehaviour 
{
	// for the scrollable scoreboards
	public ScoreboardScroller scoreboardScroller;
	
	// for the scoreboard loading glow
	public float loadingGlowAlpha;
	public bool glowingBool;
	public Color glowingAlpha;
	
	// GlobalScores container GameObject
	public GameObject globalContainer;
	
	// LocalScores container GameObject
	public GameObject localContainer;

	/// <summary>
	/// Container of the view last drawn or shown, handed out by GetActiveContainer.
	/// </summary>
	private GameObject activeContainer;

	/// <summary>
	/// Parents of the per-row difficulty star objects; both draw methods destroy all of their
	/// children before adding new stars.
	/// </summary>
	private GameObject globalDifficultyContainer;
	private GameObject localDifficultyContainer;
	
	/// <summary>
	/// Per-platform row spacing, used as the vertical offset between stars; Awake copies one of
	/// these into verticalSpace.
	/// </summary>
	public readonly float VERT_SPACE = 0.0305f;
	public readonly float VERT_SPACE_IPHONE = 0.03075f;
	public readonly float VERT_SPACE_FIRE = 0.02935f;
	public readonly float VERT_SPACE_NEXUS = 0.0326f;
	public readonly float VERT_SPACE_GALAXY = 0.0288f;
	public readonly float VERT_SPACE_LEGENDTALL = 0.0252f;
	public readonly float VERT_SPACE_IPAD3 = 0.0305f;	
	
	// Info Texts
	// Local
	public GUIText local_ranksData;
	public GUIText local_namesData;
	public GUIText local_levelData;
	public GUIText local_killsData;
	public GUIText local_scoreData;
	
	// Global
	public GUIText global_ranksData;
	public GUIText global_namesData;
	public GUIText global_levelData;
	public GUIText global_killsData;
	public GUIText global_scoreData;
	
	// Difficulty textures
	public Texture2D easyDifficulty;
	public Texture2D mediumDifficulty;
	public Texture2D hardDifficulty;
	public Texture2D crazyDifficulty;
	
	// Star Prefab
	public GameObject difficultyStarPrefab;
	private Vector3 difficultyStarDefaultPos;
	
	// Vertical space between stars
	public float verticalSpace;
	
	// Scoreboard Info
	private string globalScoresData;
	/// <summary>
	/// Static gate: GatherAndDrawGlobals runs only while it is true and GatherAndDrawLocals only
	/// while it is false, so the Show methods set it before drawing.
	/// </summary>
	public static bool isGlobal = true;
	
	// Flags 
	private bool hasDrawnLocalScores;
	/// <summary>
	/// Cache flags: when set, the Show methods reuse the drawn rows instead of rebuilding them;
	/// ChangeLevel clears both.
	/// </summary>
	private bool hasDrawnGlobalScores;
	private bool currentlyViewingGlobal;
	
	// Current Level to show Scores for
	private string levelToView;
	
	// Leaderboard Ids
	private System.Collections.Generic.Dictionary<string, int> levelNameToLeaderboardIdDict = new System.Collections.Generic.Dictionary<string, int>();
	
	/// <summary>
	/// Row counts from the last draw, used to restore the scroll height when a cached view is shown
	/// again.
	/// </summary>
	private int lastLocalScoresCount;
	private int lastGlobalScoresCount;
	
	// type text - Local/Global
	public GUIText typeText;
	
	/// <summary>
	/// Odd-numbered rows go to these components instead of the column texts.
	/// </summary>
	public ScoreboardAlter localAlternater;
	public ScoreboardAlter globalAlternater;
	
	private void Awake()
	{		
		DisplayLoading();
		
		hasDrawnLocalScores = false;
		currentlyViewingGlobal = true;
		
		//We are defaulting to Global
		activeContainer = globalContainer;
		
		levelToView = "TSG_1"; 
		
		// Save the Default position for the difficulty Star
		difficultyStarDefaultPos = difficultyStarPrefab.transform.localPosition;
		
		// iPad and iPad3 share VERT_SPACE, and any platform not listed here falls back to the
		// iPhone value.
		if (TSGSystem.currentPlatform == TSGSystem.PlatformEnum.iPad) {
			
			verticalSpace = VERT_SPACE;
			
		}else if(TSGSystem.currentPlatform == TSGSystem.PlatformEnum.AndroidFire) {
			
			verticalSpace = VERT_SPACE_FIRE;
			
		}else if(TSGSystem.currentPlatform == TSGSystem.PlatformEnum.AndroidNexus) {
			
			verticalSpace = VERT_SPACE_NEXUS;
			
		}else if(TSGSystem.currentPlatform == TSGSystem.PlatformEnum.AndroidGalaxy) {
			
			verticalSpace = VERT_SPACE_GALAXY;
			
		}else if(TSGSystem.currentPlatform == TSGSystem.PlatformEnum.iPad3) {
			
			verticalSpace = VERT_SPACE;
			
		}else if(TSGSystem.currentPlatform ==  TSGSystem.PlatformEnum.AndroidLegendTall) {
			
			verticalSpace = VERT_SPACE_LEGENDTALL;
			
		}else {
			
			verticalSpace = VERT_SPACE_IPHONE;

		}
		
		// If a Difficulties object is missing, only an error is logged and the container field
		// stays unset.
		GameObject localDifficultyCheck = GameObject.Find("SCORES_LOCAL/Difficulties");
		if(localDifficultyCheck) {
			localDifficultyContainer = localDifficultyCheck;
		}else {
			Debug.LogError("Did not find a Difficulties object under SCORES_LOCAL ... will not draw difficulties!");
		}
		
		GameObject globalDifficultyCheck = GameObject.Find("SCORES_GLOBAL/Difficulties");
		if(globalDifficultyCheck) {
			globalDifficultyContainer = globalDifficultyCheck;
		}else {
			Debug.LogError("Did not find a Difficulties object under SCORES_GLOBAL ... will not draw difficulties!");
		}
		
		// The dictionary must be filled before ShowGlobalScores below looks up the leaderboard id
		// for levelToView.
		PopulateDictionaries();
		ResizeColumnFonts();
		
		// The local view starts hidden; ShowGlobalScores activates the global view and fetches its
		// scores.
		localContainer.SetActiveRecursively(false);
		ShowGlobalScores();
	}
	
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this must run only once; Awake is its only
	/// caller.
	/// </summary>
	private void PopulateDictionaries()
	{
		levelNameToLeaderboardIdDict.Add("TSG_1", 973586);
		levelNameToLeaderboardIdDict.Add("TSG_2", 973866);
		levelNameToLeaderboardIdDict.Add("TSG_3", 1033027);
		levelNameToLeaderboardIdDict.Add("TSG_4", 1043437);
	}
	
	public void DisplayLoading()
	{
		PopUpManager.ShowPopUp("OpenFeintRetrieving");
	}
	
	/// <summary>
	/// Closes the current popup only if one is open, so calling it twice is harmless.
	/// </summary>
	public void HideLoading()
	{
		// Close the OpenFeint loading screen
		if (PopUpManager.GetCurrentPopUp())
		{
			PopUpManager.ClosePopUp();
		}
	}
	
	/// <summary>
	/// Row i gets rank i+1 and a star at verticalSpace*i below the default position. The last two
	/// digits of each score carry the level and difficulty, for example "Ann,55102": star '2'
	/// (hard), level '0', shown score "551".
	/// </summary>
	public void GatherAndDrawGlobals(string globalScoresData)
	{
		if (!ScoreboardManager.isGlobal) return;
		
		HideLoading();
		hasDrawnGlobalScores = true;
		
		// RemoveEmptyEntries drops empty pieces, so an empty string yields zero rows and a scroll
		// height of zero.
		string[] rankings = globalScoresData.Split(new char[] {':'}, System.StringSplitOptions.RemoveEmptyEntries);
		
		global_ranksData.text = string.Empty;
		global_namesData.text = string.Empty;
		global_levelData.text = string.Empty;
		global_killsData.text = string.Empty;
		global_scoreData.text = string.Empty;
		
		char diffCheck;
		
		foreach(Transform child in globalDifficultyContainer.transform) {
			Destroy(child.gameObject);
		}
		
		for (int i = 0; i < rankings.Length; i++) {
			// Each entry is "name,score" as built by ParseAndroidHighScores, which keeps commas and
			// colons out of the names. An empty input string gives no entries.
			string[] t = rankings[i].Split(',');
			
			// The difficulty digit is read before the two trailing digits are removed below; a
			// score with fewer than two digits would make these index and Remove calls throw.
			diffCheck = t[1][t[1].Length - 1];		
			
			// Even rows are appended to the column texts, each followed by a blank line; odd rows
			// are passed to globalAlternater.
			if(i % 2 == 0) {
				global_ranksData.text += (i+1) + "\n\n";
					
				// Names of 14 characters or more are cut to their first 13, so a 20-character name
				// shows 13.
				if(t[0].Length < 14) {		// 13 chars ...
					global_namesData.text += t[0] + "\n\n";
				}else {
					global_namesData.text += t[0].Substring (0, 13) + "\n\n";
				}
				
				global_levelData.text += t[1][t[1].Length-2] + "\n\n";

				// remove last two from score because that is the difficulty
				t[1] = t[1].Remove(t[1].Length-2, 2);
				
				global_killsData.text += "--" + "\n\n";
				
				global_scoreData.text += t[1] + "\n\n";
			}else {
				string level = t[1][t[1].Length - 2].ToString();
	
				// remove last two from score because that is the difficulty
				t[1] = t[1].Remove(t[1].Length-2, 2);
				
				string name;

				if(t[0].Length < 14) {		// 13 chars ...
					name = t[0];
				}else {
					name = t[0].Substring (0, 13);
				}
				
				// The alternater receives the same five values the column texts would have shown,
				// with "--" for kills since global entries carry none.
				globalAlternater.AlternateText((i+1).ToString(), name, level, "--", t[1]);
			}
	
			// Each star is offset down by verticalSpace per row and back by 1 in z; with
			// VERT_SPACE, row 3 sits 0.0915 below the default.
			GameObject difficultyStar = (GameObject) Instantiate(difficultyStarPrefab, difficultyStarDefaultPos - new Vector3(0,verticalSpace * i,1), Quaternion.identity);
			difficultyStar.transform.parent = globalDifficultyContainer.transform;
			
			// Digits '0' to '3' pick easy to crazy, and any other character shows the easy
			// texture.
			switch (diffCheck)
			{
				case '0':
					difficultyStar.guiTexture.texture = easyDifficulty;
					break;
				
				case '1':
					difficultyStar.guiTexture.texture = mediumDifficulty;
					break;
				
				case '2':
					difficultyStar.guiTexture.texture = hardDifficulty;
					break;	
				
				case '3':
					difficultyStar.guiTexture.texture = crazyDifficulty;
					break;
					
				default:
					difficultyStar.guiTexture.texture = easyDifficulty;
					break;
			}
		}
		
		activeContainer = globalContainer;
		// Scrolling is turned back on here after the Show methods disabled it.
		scoreboardScroller.UpdateScrollHeight(rankings.Length);
		scoreboardScroller.SetIsScrollable(true);
		lastGlobalScoresCount = rankings.Length;
	}

	/// <summary>
	/// Reads the names, kills, scores and difficulties stored under levelToView and draws them from
	/// the last array element to the first. All four arrays are indexed with the same i, so they
	/// must be at least as long as the names array.
	/// </summary>
	public void GatherAndDrawLocals()
	{
		if (ScoreboardManager.isGlobal) return;
		
		hasDrawnLocalScores = true;
		
		local_ranksData.text = string.Empty;
		local_namesData.text = string.Empty;
		local_levelData.text = string.Empty;
		local_killsData.text = string.Empty;
		local_scoreData.text = string.Empty;
		
		// levelToView must hold an underscore followed by a number: "TSG_3" splits into "TSG" and
		// "3", giving level 3 for every row.
		string[] subs = levelToView.Split('_');
		int levelToViewInt = System.Convert.ToInt32(subs[1]);
		
		// Grab the Locals Names, Kills and Scores for the Nums in this level
		string[] localNamesData = PlayerPrefsX.GetStringArray(levelToView+"_LOCAL_Name", '|'); 
		string[] localKillsData = PlayerPrefsX.GetStringArray(levelToView+"_LOCAL_Kills", '|');
		string[] localScoreData = PlayerPrefsX.GetStringArray(levelToView+"_LOCAL_Score", '|');
		
		// Difficulty array for the local level
		int[] difficultyData = PlayerPrefsX.GetIntArray(levelToView+"_LOCAL_Difficulty");
		
		// Destroy the Difficulty Star GameObjects that are at the current locals
		foreach(Transform child in localDifficultyContainer.transform) {
			Destroy(child.gameObject);
		}
		
		// set i to end -1, c-- to go down array to end at -1
		int j = 0;
		
		// i walks the arrays backward while j counts ranks from 0, so the last stored entry is
		// shown as rank 1.
		for (int i = localNamesData.Length-1; i > -1; i--) {
		
			if(j % 2 == 0) {
				local_ranksData.text += (j + 1) + "\n\n";
					
				if(localNamesData[i].Length < 14) {		// 13 chars ...
					local_namesData.text += localNamesData[i] + "\n\n";
				}else {
					local_namesData.text += localNamesData[i].Substring(0, 13) + "\n\n";
				}
				
				// Every local row shows the same level number, the one taken from levelToView.
				local_levelData.text += levelToViewInt + "\n\n";
				local_killsData.text += localKillsData[i] + "\n\n";
				local_scoreData.text += localScoreData[i] + "\n\n";
			}else {
				string name;
				
				if(localNamesData[i].Length < 14) {		// 13 chars ...
					name = localNamesData[i];
				}else {
					name =  localNamesData[i].Substring(0, 13);
				}
				
				localAlternater.AlternateText((j+1).ToString(), name, levelToViewInt.ToString(), localKillsData[i], localScoreData[i]);
			}
			
			// Stars are placed by j, the display row, not by the array index i. The difficulty
			// ints map 0 to 3 onto easy to crazy, and any other value shows easy.
			GameObject difficultyStar = (GameObject) Instantiate(difficultyStarPrefab, difficultyStarDefaultPos - new Vector3(0,verticalSpace * j,1), Quaternion.identity);
			difficultyStar.transform.parent = localDifficultyContainer.transform;		

			// Create a Star Metallic star object at the corresponding Height
			switch (difficultyData[i])
			{
				case 0:
					difficultyStar.guiTexture.texture = easyDifficulty;
					break;
				
				case 1:
					difficultyStar.guiTexture.texture = mediumDifficulty;
					break;
				
				case 2:
					difficultyStar.guiTexture.texture = hardDifficulty;
					break;	
				
				case 3:
					difficultyStar.guiTexture.texture = crazyDifficulty;
					break;			
					
				default:
					difficultyStar.guiTexture.texture = easyDifficulty;
					break;
			}
			
			j++;
		}
		
		activeContainer = localContainer;
		// j ends equal to the number of stored names, which becomes the row count for scrolling
		// and the cached count.
		scoreboardScroller.UpdateScrollHeight(j);
		scoreboardScroller.SetIsScrollable(true);
		lastLocalScoresCount = j;
	}
	
	public void ShowLocalScores()
	{
		typeText.text = "Local";
		
		// isGlobal and currentlyViewingGlobal must change before ClearAllObjects and
		// GatherAndDrawLocals run, since both branch on them.
		ScoreboardManager.isGlobal = false;
		HideLoading();
		
		globalContainer.SetActiveRecursively(false);
		localContainer.SetActiveRecursively(true);
		currentlyViewingGlobal = false;
		
		// Reset the containers to their Intial Positions ... otherwise they'll clip off the edge for some reason ...
		Vector3 newPos = localContainer.transform.position;
		// Only y is reset to 0; x and z stay where they were.
		newPos.y = 0;
		localContainer.transform.position  = newPos;
		
		scoreboardScroller.ResetScrollHeight();
		scoreboardScroller.SetIsScrollable(false);
		
		// A cached view skips redrawing and only restores the scroll height from the last draw.
		if(!hasDrawnLocalScores) {
			ClearAllObjects();
			GatherAndDrawLocals();		
		}else {
			activeContainer = localContainer;
			scoreboardScroller.UpdateScrollHeight(lastLocalScoresCount);
		}
	}

	public void ShowGlobalScores()
	{
		typeText.text = "Global";
		
		ScoreboardManager.isGlobal = true;
		
		localContainer.SetActiveRecursively(false);
		globalContainer.SetActiveRecursively(true);
		
		currentlyViewingGlobal = true;
		
		// Reset the containers to their Intial Positions ... otherwise they'll clip off the edge for some reason ...
		Vector3 newPos = globalContainer.transform.position;
		newPos.y = 0;
		globalContainer.transform.position  = newPos;
		
		activeContainer = globalContainer;
		
		scoreboardScroller.ResetScrollHeight();
		scoreboardScroller.SetIsScrollable(false);
		
		// Fetching, parsing and drawing happen in one call here, so the loading popup shown now is
		// closed inside GatherAndDrawGlobals.
		if(!hasDrawnGlobalScores) {
			ClearAllObjects();
			DisplayLoading();		

			// The indexer throws KeyNotFoundException if levelToView is not one of the four keys
			// added in PopulateDictionaries.
			string levelID = levelNameToLeaderboardIdDict[levelToView].ToString();
			AndroidJavaObject highScores = null;
			highScores = OpenFeintController.openFeint.GetHighScoresFromLeaderBoardId(levelID);		
			GatherAndDrawGlobals(ParseAndroidHighScores(highScores));
		}else {
			activeContainer = globalContainer;
			scoreboardScroller.UpdateScrollHeight(lastGlobalScoresCount);
		}
	}

	/// <summary>
	/// Calls size() and get(i) on the Java list and reads each entry's user name and long score.
	/// The Java references are disposed per entry and the list at the end.
	/// </summary>
	public string ParseAndroidHighScores(AndroidJavaObject lb)
	{
		int s = lb.Call<int>("size", new object[]{});
		string localGlobalScoresData = string.Empty;	
		for (int i = 0; i < s; i++)
		{
			AndroidJavaObject hs = lb.Call<AndroidJavaObject>("get", new object[]{i});
			AndroidJavaObject u = hs.Get<AndroidJavaObject>("user");
			// Commas and colons are replaced with spaces because they are the field and entry
			// separators of the returned string.
			string name = u.Get<string>("name").Replace(',', ' ').Replace(':', ' ');
			long score =  hs.Get<long>("score");
			localGlobalScoresData += name + "," + score;
			
			// A colon goes only between entries, so two entries give "Ann,55102:Bob,4101" with no
			// trailing separator.
			if(i < (s-1)) {
				localGlobalScoresData += ":";
			}
			u.Dispose();
			hs.Dispose();
		}
		lb.Dispose();
		return localGlobalScoresData;	
	}
	
	/// <summary>
	/// Clears both caches so the next Show call refetches or rereads data for the new level in
	/// whichever view is open.
	/// </summary>
	public void ChangeLevel(string _levelToView)
	{	
		levelToView = _levelToView;
		
		hasDrawnLocalScores = false;
		hasDrawnGlobalScores = false;
		
		ClearAllObjects();
		
		if (currentlyViewingGlobal)
		{
			ShowGlobalScores();
		}
		else
		{
			ShowLocalScores();
		}	
	}
	
	/// <summary>
	/// Clears the columns, stars and alternater text of the view chosen by currentlyViewingGlobal
	/// only; the other view keeps its content.
	/// </summary>
	public void ClearAllObjects()
	{
		// Clear the Difficulty Object and Rest of the Lists when switching levels
		if(currentlyViewingGlobal) {			
			foreach(Transform child in globalDifficultyContainer.transform) {
					Destroy(child.gameObject);
			}
			
			global_ranksData.text = string.Empty;
			global_namesData.text = string.Empty;
			global_levelData.text = string.Empty;
			global_killsData.text = string.Empty;
			global_scoreData.text = string.Empty;

			globalAlternater.clearText();
		}else {
			foreach(Transform child in localDifficultyContainer.transform) {
				Destroy(child.gameObject);
			}
			
			local_ranksData.text = string.Empty;
			local_namesData.text = string.Empty;
			local_levelData.text = string.Empty;
			local_killsData.text = string.Empty;
			local_scoreData.text = string.Empty;
			
			localAlternater.clearText();
		}
	}
	
	/// <summary>
	/// Calls ResizeText on the rank, name, kills and score columns of both boards.
	/// </summary>
	private void ResizeColumnFonts()
	{		
		global_ranksData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		global_namesData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		global_killsData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		global_scoreData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		
		local_ranksData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		local_namesData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		local_killsData.gameObject.GetComponent<ResizeWebText>().ResizeText();
		local_scoreData.gameObject.GetComponent<ResizeWebText>().ResizeText();
	}
	
	public GameObject GetActiveContainer()
	{
		return activeContainer;
	}
}
