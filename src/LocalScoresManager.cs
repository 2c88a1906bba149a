/*
 * Keeps a local score table for each level in PlayerPrefs as four parallel arrays (names, kills,
 * scores, difficulty) keyed by the level name, ordered from lowest score to highest and capped at
 * 50 entries. ProcessNewScore loads the level's table into the static lists, inserts the new
 * score, writes the table and the level's best score back, then submits the sum of all levels'
 * best scores to the OpenFeint leaderboard. The rank functions read the static lists, so they
 * reflect the last processed score.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalScoresManager : MonoBehaviour 
{	
	public static int TOTAL_LEVELS = 4;
	
	public static List<string> _nameList = new List<string>();
	public static List<int> _killsList = new List<int>();
	public static List<int> _scoreList = new List<int>();
	public static List<int> _difficultyList = new List<int>();
	
	private string currentLevel;
	
	private static int _playerRank;
	private static int _leaderboardSize;
	
	public void ProcessNewScore(string pName, string pLevel, int pScore, int pKills, int pDifficulty)
	{	
		currentLevel = pLevel;
		ReadPlayerPrefs();
		PushNewScore(pName, pLevel, pScore, pKills, pDifficulty);
		WriteScoresToPlayerPrefs();
	
		PushHighscoresToOpenFeint();
	}
	
	private void ReadPlayerPrefs()
	{
		_nameList.Clear();
		_killsList.Clear();
		_scoreList.Clear();
		_difficultyList.Clear();
		
		if(PlayerPrefs.HasKey(currentLevel+"_LOCAL_Name"))
		{
			string[] tempNames = PlayerPrefsX.GetStringArray(currentLevel+"_LOCAL_Name", '|');
			
			foreach(string str in tempNames)
			{
				_nameList.Add(str);
			}
		}
		
		if(PlayerPrefs.HasKey(currentLevel+"_LOCAL_Kills"))
		{
			int[] tempKills = PlayerPrefsX.GetIntArray(currentLevel+"_LOCAL_Kills");
			
			foreach(int num in tempKills)
			{
				_killsList.Add(num);
			}
		}
		
		if(PlayerPrefs.HasKey(currentLevel+"_LOCAL_Score"))
		{
			int[] tempScores = PlayerPrefsX.GetIntArray(currentLevel+"_LOCAL_Score");
			
			foreach(int num in tempScores)
			{
				_scoreList.Add(num);
			}
		}
		
		if(PlayerPrefs.HasKey(currentLevel+"_LOCAL_Difficulty"))
		{
			int[] tempDifficulty = PlayerPrefsX.GetIntArray(currentLevel+"_LOCAL_Difficulty");
			
			foreach(int num in tempDifficulty)
			{
				_difficultyList.Add(num);
			}
		}

	}
	
	public void PushNewScore(string pName, string pLevel, int pScore, int pKills, int pDifficulty)
	{
		if(_scoreList.Count == 0) //First entry to the leaderboard
		{
			_nameList.Add (pName);
			_scoreList.Add (pScore);
			_killsList.Add(pKills);
			_difficultyList.Add(pDifficulty);
			
			_playerRank = 1;
			_leaderboardSize = 1;
			
			return;
		}
		
		for(int i = 0; i < _scoreList.Count; i++)//Midway entry 
		{
			// The list is ascending: the new entry goes before the first higher score, or at the
			// end when it ties or beats every score. For scores [10, 20, 30], a 25 is inserted at
			// index 2 and _playerRank becomes 3.
			if( pScore >= _scoreList [i]) 
			{	
				if(i == _scoreList.Count-1)
				{
		
					_nameList.Add (pName);
					_scoreList.Add (pScore);
					_killsList.Add(pKills);
					_difficultyList.Add(pDifficulty);
					
					_playerRank = _scoreList.Count;
					_leaderboardSize = _scoreList.Count;
					break;
				}
			} 
			else 
			{
				_nameList.Insert(i, pName);				
				_killsList.Insert(i, pKills);
				_scoreList.Insert(i, pScore);
				_difficultyList.Insert(i, pDifficulty);
				
				_playerRank = i+1;
				_leaderboardSize = _scoreList.Count;
				break;
			}
			
		}
		
		// Past 50 entries the lowest score, at index 0, is dropped, and the new entry moves down
		// one place from the bottom.
		if(_scoreList.Count > 50)
		{
			_playerRank--;
			_nameList.RemoveRange(0,1);
			_killsList.RemoveRange(0,1);
			_scoreList.RemoveRange(0,1);
			_difficultyList.RemoveRange(0,1);
		}
		
		_leaderboardSize = _scoreList.Count;
	}
	
	public static string ReturnPlayerPosition()
	{
		// _playerRank counts from the lowest score, so it is turned into a position from the top:
		// with 4 entries, a _playerRank of 3 becomes 2.
		int playerRank = _scoreList.Count - _playerRank + 1;
		string yearString = "";
		
		char tempChar = playerRank.ToString()[playerRank.ToString().Length - 1];
		
		switch(tempChar)
		{
			case '1': yearString = "st"; break;
			case '2': yearString = "nd"; break;
			case '3': yearString = "rd"; break;
			default : yearString = "th"; break;	
		}
		// 11 to 13 take "th" whatever their last digit, so 112 becomes "112th" while 22 stays
		// "22nd".
		if(playerRank % 100 >= 11 && playerRank % 100 <= 13)
		{
			yearString = "th";
		}
		return playerRank.ToString()+yearString;
	}
	
	public string ReturnScoreboardSize()
	{
		return _leaderboardSize.ToString();
	}

	public void WriteScoresToPlayerPrefs()
	{
		PlayerPrefsX.SetStringArray(currentLevel+"_LOCAL_Name", '|', _nameList.ToArray());
		PlayerPrefsX.SetIntArray(currentLevel+"_LOCAL_Kills",_killsList.ToArray());
		PlayerPrefsX.SetIntArray(currentLevel+"_LOCAL_Score",_scoreList.ToArray());
		PlayerPrefsX.SetIntArray(currentLevel+"_LOCAL_Difficulty",_difficultyList.ToArray());
		
		// set player prefs to the highest score in the level stats
        string levelNumber = currentLevel.Split(new char[] { '_' })[1];
       	PlayerPrefs.SetInt("Level" + levelNumber + "HighScore", _scoreList[_scoreList.Count - 1]);
	}
	
	public static int ReturnPlayerRank()
	{
		return _scoreList.Count - _playerRank + 1;
	}
	
	public void PushHighscoresToOpenFeint()
	{
		long cumScore = 0;
		cumScore = System.Convert.ToInt64(ReturnCumulativeScore());
		
		OpenFeintController.openFeint.SubmitHighScore(
			cumScore,
			"",
			"LEADERBOARD_ID",
			true);
	}

	public static int ReturnCumulativeScore()
	{
		int cumScore = 0;
		
		// A missing level key reads as 0, so a level never finished adds nothing.
		for(int i = 1; i < AchievementManager.TOTAL_LEVELS+1; i++)
		{
			cumScore += PlayerPrefs.GetInt("Level" + i + "HighScore");
		}
		
		return cumScore;
	}	
}
