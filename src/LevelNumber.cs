/*
 * Steps a level number within 1 to maxLevel, shows it, clears the scoreboard and then loads that
 * level's scores, after one second when scores are global.
 */
using UnityEngine;

public class LevelNumber : MonoBehaviour
{
	public int maxLevel;
	
	public ScoreboardManager scoreManager;
	
	private int _level = 1;
	private int level {
		get { return _level; }
		set {
			// Out-of-range steps are ignored, so the level stays put.
			if (value < 1 || value > maxLevel) {
				return;
			}
			
			_level = value;
			guiText.text = "Level " + _level;
			
			// Restarts the delay on each step, so rapid steps load only the last level.
			CancelInvoke();
			
			// Clears only on the first step of a burst.
			if (!isChanging) {
				if (ScoreboardManager.isGlobal) {
					scoreManager.DisplayLoading();
				}
				
				scoreManager.ClearAllObjects();
			}
			
			isChanging = true;
			
			if (ScoreboardManager.isGlobal) {
				Invoke("ChangeLevel", 1);
			} else {
				ChangeLevel();
			}
		}
	}
	
	public void AddInt(int i) {
		level += i;
	}
	
	private bool isChanging;
	void ChangeLevel() {
		// Reset first, so the next step clears again.
		isChanging = false;
		scoreManager.ChangeLevel("TSG_" + level);
	}
}
