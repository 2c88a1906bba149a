using System;
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour {
    public static int                   TOTAL_LEVELS    = 4;
    public  AchievementEnum             achivementAction;
    public  static AchievementManager   instance;
    private string                      currentLevel;

    public enum AchievementEnum {
        completeAllLevelDifficulties, unlockedHardDifficulty, unlockedCrazyDifficulty
    }

    void Awake() {
        if ( instance != null && instance != this )
            return;

        instance = this;
        // Takes the text after the first underscore of the level name, so levelToLoad must contain
        // an underscore or indexing [1] throws.
        currentLevel = ToLevelLoader.levelToLoad.Split( '_' )[ 1 ];
    }

    public bool HasPlayerCompletedAllLevels() {
        // Levels are numbered 1 to TOTAL_LEVELS; a missing key reads as 0 and counts as not
        // completed.
        for ( int i = 1; i < TOTAL_LEVELS + 1; i ++ ) {
            if ( PlayerPrefs.GetInt( "HasCompletedLevel" + i ) == 0 )
                return false;
        }

        return true;
    }

    /// <summary>
    /// Records the completion of a level difficulty.
    /// </summary>
    public void RecordDifficultyCompletion() {
        // Same key format that CheckAllDifficultyAchievement reads back for difficulties 0 to 3.
        PlayerPrefs.SetInt( "level" + currentLevel + "difficulty" + TSGSystem.difficulty , 1 );
    }

    /// <summary>
    /// Checks for the all difficulty achievement.
    /// </summary>
    public void CheckAllDifficultyAchievement() {
        List<int> playedDifficulties = new List<int>();
        // Four difficulties, 0 to 3, are checked; an unset key is skipped so it never enters the
        // list.
        for ( int difficulty = 0; difficulty < 4; difficulty ++ ) {
            if ( PlayerPrefs.HasKey( "level" + currentLevel + "difficulty" + difficulty ) )
                playedDifficulties.Add( PlayerPrefs.GetInt( "level" + currentLevel + "difficulty" + difficulty ) );
        }
        
        // All four keys must exist, and any stored 0 blocks the award.
        if ( playedDifficulties.Count == 4 ) {
            if ( playedDifficulties.Contains( 0 ) )
                return;

            HandleAchievementCompletion( AchievementEnum.completeAllLevelDifficulties );
        }
    }
        
    /// <summary>
    /// Handles the achievement completion.  Checks to see if an achievement should be awarded.
    /// There are many steps to setting an Achievement Completion but this method automates it as much
    /// as possible.
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    private void HandleAchievementCompletion( AchievementEnum achievement ) {
        if ( ShouldAwardAchievement( achievement ) ) {
            switch ( achievement ) {
				case AchievementEnum.completeAllLevelDifficulties:
					SocialSharingManager.instance.SetupAchievementMessage( achievement );
					break;
            }

            // Written after the sharing hand-off, so the achievement is awarded only once per
            // level.
            PlayerPrefs.SetInt( GetAchievementPlayerPref( achievement ), 1 ); // Record that this achievement has been earned.
        }
    }


    /// <summary>
    /// Determines if should award achievement the specified achievement.
    /// </summary>
    private bool ShouldAwardAchievement( AchievementEnum achievement ) {
        string achievementKey = GetAchievementPlayerPref( achievement );

        if ( PlayerPrefs.HasKey( achievementKey ) && PlayerPrefs.GetInt( achievementKey ) == 1 ) // We already earned it.
            return false;

        // Criteria for earning achievement has been met, award it!
        return true;
    }

    private string GetAchievementPlayerPref( AchievementEnum achievement ) {
        string  playerPref = string.Empty;

        switch ( achievement ) {
            case AchievementEnum.completeAllLevelDifficulties:
                // The key is per level, so each level earns its own achievement.
                playerPref = "level" + currentLevel + "AllDifficultyAchievement";
                break;
        }

        return playerPref;
    }
}
