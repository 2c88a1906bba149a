/*
 * Saves and shows a top-three table per level. SetScores reads the level's score, kill and name
 * entries from PlayerPrefs, inserts the new result, records a new highest difficulty and writes
 * everything back. FixedUpdate then counts the displayed figures up toward the stored ones. The
 * keys use ToLevelLoader.levelToLoad, so it must name the level just played when SetScores runs.
 */
using UnityEngine;

public class HighScore : MonoBehaviour {
	public GUIText result_kills;
    public GUIText result_score;
    public GUIText result_rank;
    public GUIText rank_kills;
    public GUIText rank_scores;
    public GUIText rank_names;
    public GUIText rankingSubHeader;
    
    /// <summary>
    /// FixedUpdate shows nothing until SetScores sets this.
    /// </summary>
    bool startCounting;
    
    /// <summary>
    /// The i fields hold the table after insertion; the c fields are the animated display counters,
    /// starting at zero.
    /// </summary>
    int iScore1;
    int iScore2;
    int iScore3;
    int iKill1;
    int iKill2;
    int iKill3;
    string iName1;
    string iName2;
    string iName3;
    int cScore1;
    int cScore2;
    int cScore3;
    int cKill1;
    int cKill2;
    int cKill3;
    int playerScore;
    int playerKill;
	
	void Awake () {
	}
	
	public void SetScores (int currentScore, int currentKill) {
        
        string playerName = PlayerPrefs.GetString("currentName");
        string currentLevel = ToLevelLoader.levelToLoad;
        // Missing keys read as 0 and empty names, so on a level's first run any non-negative score
        // takes first place.
        iScore1 = PlayerPrefs.GetInt(currentLevel + "Score1");
        iScore2 = PlayerPrefs.GetInt(currentLevel + "Score2");
        iScore3 = PlayerPrefs.GetInt(currentLevel + "Score3");
        
        iKill1 = PlayerPrefs.GetInt(currentLevel + "Kill1");
        iKill2 = PlayerPrefs.GetInt(currentLevel + "Kill2");
        iKill3 = PlayerPrefs.GetInt(currentLevel + "Kill3");
        
        iName1 = PlayerPrefs.GetString(currentLevel + "Name1");
        iName2 = PlayerPrefs.GetString(currentLevel + "Name2");
        iName3 = PlayerPrefs.GetString(currentLevel + "Name3");

		// Equal scores are ranked by kills, and a full tie goes ahead of the stored entry. E.g.
		// with 500/3, 300/2, 100/1, a new 300/4 becomes second, 300/2 drops to third and 100/1 is
		// lost.
		if (currentScore > iScore1 || (currentScore == iScore1 && currentKill >= iKill1)) { // It is higher than first place
			iScore3 = iScore2;
			iScore2 = iScore1;
			iScore1 = currentScore;
			
			iKill3 = iKill2;
			iKill2 = iKill1;
			iKill1 = currentKill;
			
			iName3 = iName2;
			iName2 = iName1;
			iName1 = playerName;
			
			result_rank.text = "First!";
		} else if (currentScore > iScore2 || (currentScore == iScore2 && currentKill >= iKill2)) { // It is higher than second place but lower than first
			iScore3 = iScore2;
			iScore2 = currentScore;
			
			iKill3 = iKill2;
			iKill2 = currentKill;
			
			iName3 = iName2;
			iName2 = playerName;
			
			result_rank.text = "Second!";
		} else if (currentScore > iScore3 || (currentScore == iScore3 && currentKill >= iKill3)) { // It is higher than third place but lower than first and second
			iScore3 = currentScore;
			
			iKill3 = currentKill;
			
			iName3 = playerName;
			
			result_rank.text = "Third!";
		} else { //It is lower than third place
			result_rank.text = "No Rank.";
		}

		// The recorded difficulty only ever rises.
		int highestDifficultyPlayed = PlayerPrefs.GetInt(currentLevel + "_HighestDifficulty");
		if(TSGSystem.difficulty > highestDifficultyPlayed){
			//if you played a higher difficulty than you have on record and you won...
			PlayerPrefs.SetInt(currentLevel + "_HighestDifficulty", TSGSystem.difficulty);
			TriggerDifficultyAchievement();
		}

        // All nine entries are rewritten even on No Rank, when they are unchanged.
        PlayerPrefs.SetInt(currentLevel + "Score1", iScore1);
        PlayerPrefs.SetInt(currentLevel + "Score2", iScore2);
        PlayerPrefs.SetInt(currentLevel + "Score3", iScore3);
        
        PlayerPrefs.SetInt(currentLevel + "Kill1", iKill1);
        PlayerPrefs.SetInt(currentLevel + "Kill2", iKill2);
        PlayerPrefs.SetInt(currentLevel + "Kill3", iKill3);
        
        PlayerPrefs.SetString(currentLevel + "Name1", iName1);
        PlayerPrefs.SetString(currentLevel + "Name2", iName2);
        PlayerPrefs.SetString(currentLevel + "Name3", iName3);
        
        playerScore = currentScore;
        playerKill = currentKill;
        startCounting = true;
       
        // Names appear at once; only the numbers animate.
        rank_names.text = iName1 + "\n" + iName2 + "\n" + iName3;
	}
	
	void FixedUpdate()
    {
        if (startCounting)
        {
            // Each counter climbs a fixed step per physics tick and is then clamped. E.g. 500
            // shows 193, 386, then 579 clamped to 500.
            if (cScore1 < iScore1)
                cScore1 += 193;
            if (cScore1 > iScore1)
                cScore1 = iScore1;

            if (cScore2 < iScore2)
                cScore2 += 193;
            if (cScore2 > iScore2)
                cScore2 = iScore2;

            if (cScore3 < iScore3)
                cScore3 += 193;
            if (cScore3 > iScore3)
                cScore3 = iScore3;

            if (cKill1 < iKill1)
                cKill1 += 2;
            if (cKill1 > iKill1)
                cKill1 = iKill1;

            if (cKill2 < iKill2)
                cKill2 += 2;
            if (cKill2 > iKill2)
                cKill2 = iKill2;

            if (cKill3 < iKill3)
                cKill3 += 2;
            if (cKill3 > iKill3)
                cKill3 = iKill3;

            // The player's own result is shown at once, not counted up.
            result_kills.text = System.Convert.ToString(playerKill);
            result_score.text = System.Convert.ToString(playerScore);
            rank_kills.text = System.Convert.ToString(cKill1 + "\n" + cKill2 + "\n" + cKill3);
            rank_scores.text = System.Convert.ToString(cScore1 + "\n" + cScore2 + "\n" + cScore3);
        }
    }

	void TriggerDifficultyAchievement(){
		bool gotAchievement = false;
		
		string difficultyName = string.Empty;
		// Only difficulties 1 and 2 earn an unlock message; any other value leaves gotAchievement
		// false.
		switch(TSGSystem.difficulty){
			case 1:
				gotAchievement = true;
				difficultyName = "Hard";
				break;
			case 2:
				gotAchievement = true;
				difficultyName = "Crazy";
				break;
		}
		
		
		if(gotAchievement){
			TSGSystem.GetInstance().ShowAchievementGUI(true);
			
			AchievementStrip.instance.InitializeWithText("Unlocked new difficulty: " + difficultyName + "!");
			
			// The social message is chosen by the difficulty name set above.
			if(difficultyName == "Hard"){
				SocialSharingManager.instance.SetupAchievementMessage(AchievementManager.AchievementEnum.unlockedHardDifficulty);
			} else if(difficultyName == "Crazy") {
				SocialSharingManager.instance.SetupAchievementMessage(AchievementManager.AchievementEnum.unlockedCrazyDifficulty);
			}
		}
	}
}
