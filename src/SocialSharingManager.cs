using UnityEngine;

/// <summary>
/// Turns an achievement into a message to share and hands it to the phone bridges, which share it
/// on their own platforms and do nothing elsewhere.
/// </summary>
public class SocialSharingManager : MonoBehaviour
{
	public static SocialSharingManager instance;

	public string achievementMessage = string.Empty;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public void SetupAchievementMessage(AchievementManager.AchievementEnum achievement)
	{
		switch (achievement)
		{
			case AchievementManager.AchievementEnum.completeAllLevelDifficulties:
				achievementMessage = "I beat every difficulty of " + Application.loadedLevelName + "!";
				break;
			case AchievementManager.AchievementEnum.unlockedHardDifficulty:
				achievementMessage = "I unlocked Hard difficulty!";
				break;
			case AchievementManager.AchievementEnum.unlockedCrazyDifficulty:
				achievementMessage = "I unlocked Crazy difficulty!";
				break;
		}
		Debug.Log("Achievement to share: " + achievementMessage);
		JavaCommunication.ShareText(achievementMessage);
		XCodeCommunication.FacebookShareWithText(achievementMessage, false);
	}
}
