/*
 * The level system, one per level scene; its statics are read everywhere. Awake takes the saved
 * difficulty, measures the camera, loads the sprite sheets' rectangles and lays out the sprite
 * GUI. Start sets up the recycler with the scene's prefabs, reads the song's XML into a
 * SongBlueprint and plays it. EndSong shows the results; ResetInstance undoes the statics so the
 * next level can set up again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class TSGSystem : MonoBehaviour
{
	public enum PlatformEnum { Desktop, IOS, iPad, iPad3, AndroidGalaxy, AndroidFire, AndroidNexus, AndroidLegendTall }
	public static PlatformEnum currentPlatform = PlatformEnum.Desktop;

	/// <summary>
	/// Beats of slack allowed when a pattern's end is checked.
	/// </summary>
	public const float BEAT_ERROR = 0.05f;

	public static PlayerBehavior player;
	public static int difficulty;
	public static float heightScale = 1.0f;
	public static float platformSizeScale = 1.0f;
	public static float worldHalfWidth;
	public static float worldHalfHeight;
	public static bool isPaused;
	/// <summary>
	/// Who plays each music track. Every set starts with the system itself, so a track is unused
	/// when its count is one.
	/// </summary>
	public static Dictionary<AudioClip, HashSet<object>> gameObjectsUsingMusicTrackDict = new Dictionary<AudioClip, HashSet<object>>();
	public static Dictionary<SpriteManager, Dictionary<string, Rect>> mgrToDimensionsDict = new Dictionary<SpriteManager, Dictionary<string, Rect>>();

	private static TSGSystem instance;
	private static Vector3 cameraCentre;
	private bool songEnded;

	public TextAsset songXML;
	public GameObject[] prefabs;
	public SpriteManager[] spriteManagers;
	/// <summary>
	/// One rectangle file per sprite manager: rect elements with path, x, y, width and height.
	/// </summary>
	public TextAsset[] spriteSheets;
	public PlayerBehavior playerBehavior;
	public GameObject pauseScreen;
	public GameObject accelerometerGUI;
	public GameObject achievementGUI;
	public GameObject resultsScreen;
	public HighScore highScore;
	public EnterNameAlert enterNameAlert;
	public LocalScoresManager localScores;
	/// <summary>
	/// The leaderboard of this level, the one the scoreboard reads for it.
	/// </summary>
	public string leaderboardId;
	/// <summary>
	/// Seconds for the backdrop to scroll one tile.
	/// </summary>
	public float worldScrollSpeed = 8.0f;

	void Awake()
	{
		instance = this;
		// The results are kept under the level's name, so a level started on its own names itself.
		if (ToLevelLoader.levelToLoad == null)
		{
			ToLevelLoader.levelToLoad = Application.loadedLevelName;
		}
		difficulty = PlayerPrefs.GetInt("Difficulty", 0);
		player = playerBehavior;
		isPaused = false;

		Camera cam = Camera.main;
		cameraCentre = cam.transform.position;
		worldHalfHeight = cam.orthographicSize;
		worldHalfWidth = cam.orthographicSize * cam.aspect;
		heightScale = worldHalfHeight * 2.0f / 1024.0f;
		platformSizeScale = Screen.height / 1024.0f;

		mgrToDimensionsDict.Clear();
		for (int i = 0; i < spriteManagers.Length; i++)
		{
			mgrToDimensionsDict[spriteManagers[i]] = ReadRects(spriteSheets[i]);
		}

		EnemyGroup.moveTypeDict = new Dictionary<string, EnemyGroup.MoveType>();
		EnemyGroup.moveTypeDict.Add("individual", EnemyGroup.MoveType.Individual);
		EnemyGroup.moveTypeDict.Add("coordinated", EnemyGroup.MoveType.Coordinated);
		EnemyGroup.moveTypeDict.Add("train", EnemyGroup.MoveType.Train);
		EnemyGroup.spawnShapeDict = new Dictionary<string, EnemyGroup.SpawnShape>();
		EnemyGroup.spawnShapeDict.Add("point", EnemyGroup.SpawnShape.Point);
		EnemyGroup.spawnShapeDict.Add("vert", EnemyGroup.SpawnShape.VerticalLine);
		EnemyGroup.spawnShapeDict.Add("horiz", EnemyGroup.SpawnShape.HorizontalLine);
		EnemyGroup.spawnShapeDict.Add("circle", EnemyGroup.SpawnShape.Circle);

		foreach (GameSpriteGUI gui in FindObjectsOfType(typeof(GameSpriteGUI)))
		{
			gui.Setup();
		}
	}

	void Start()
	{
		Recycler.SetPrefabLinks(prefabs);
		Recycler.Setup();

		SongManager.Setup(songXML.name);
		gameObjectsUsingMusicTrackDict = new Dictionary<AudioClip, HashSet<object>>();
		foreach (AudioClip track in SongManager.musicTracks)
		{
			gameObjectsUsingMusicTrackDict[track] = new HashSet<object> { this };
		}
		SongManager.LoadSong(ReadSong(songXML));
		PickupSoundManager.AssignPickupSound();
		MuteButton.CheckMuteOnLevelStart(PlayerPrefs.GetInt("mute"));
		SongManager.PlayCurrentSong();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			ResetInstance();
		}
	}

	public static TSGSystem GetInstance()
	{
		return instance;
	}

	public static void ResetInstance()
	{
		SongManager.Disable();
		Recycler.Disable();
		EnemyGroup.Disable();
		PickupSoundManager.Clear();
		instance = null;
		isPaused = false;
	}

	/// <summary>
	/// The song: a song element with its tempo, weapon elements of tier behaviors, enemy behaviors
	/// and verses. Every behavior names its music track, its length in measures and beats, and
	/// holds its actions.
	/// </summary>
	public static SongBlueprint ReadSong(TextAsset file)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file.text);
		XmlElement song = doc.DocumentElement;

		Dictionary<string, List<RhythmBehaviorBlueprint>> weapons = new Dictionary<string, List<RhythmBehaviorBlueprint>>();
		foreach (XmlElement weapon in song.GetElementsByTagName("weapon"))
		{
			List<RhythmBehaviorBlueprint> tiers = new List<RhythmBehaviorBlueprint>();
			foreach (XmlElement tier in weapon.GetElementsByTagName("tier"))
			{
				tiers.Add(ReadBehavior(GetAttribute(weapon, "name"), tier));
			}
			weapons.Add(GetAttribute(weapon, "name"), tiers);
		}

		Dictionary<string, RhythmBehaviorBlueprint> enemies = new Dictionary<string, RhythmBehaviorBlueprint>();
		foreach (XmlElement enemy in song.GetElementsByTagName("enemy"))
		{
			enemies.Add(GetAttribute(enemy, "name"), ReadBehavior(GetAttribute(enemy, "name"), enemy));
		}

		List<RhythmBehaviorBlueprint> verses = new List<RhythmBehaviorBlueprint>();
		foreach (XmlElement verse in song.GetElementsByTagName("verse"))
		{
			verses.Add(ReadBehavior("verse", verse));
		}

		return new SongBlueprint(file.name, System.Convert.ToSingle(GetAttribute(song, "tempo")), weapons, enemies, verses);
	}

	private static RhythmBehaviorBlueprint ReadBehavior(string behaviorName, XmlElement behavior)
	{
		XmlElement firstAction = null;
		foreach (XmlNode child in behavior.ChildNodes)
		{
			if (child.Name == "action")
			{
				firstAction = (XmlElement)child;
				break;
			}
		}
		return new RhythmBehaviorBlueprint(behaviorName, GetAttribute(behavior, "track"),
			System.Convert.ToInt32(GetAttribute(behavior, "measures")), System.Convert.ToSingle(GetAttribute(behavior, "beats"), System.Globalization.CultureInfo.InvariantCulture), firstAction);
	}

	private static Dictionary<string, Rect> ReadRects(TextAsset file)
	{
		Dictionary<string, Rect> rects = new Dictionary<string, Rect>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file.text);
		foreach (XmlElement rect in doc.GetElementsByTagName("rect"))
		{
			rects[rect.GetAttribute("path")] = new Rect(
				System.Convert.ToSingle(rect.GetAttribute("x")), System.Convert.ToSingle(rect.GetAttribute("y")),
				System.Convert.ToSingle(rect.GetAttribute("width")), System.Convert.ToSingle(rect.GetAttribute("height")));
		}
		return rects;
	}

	/// <summary>
	/// The attribute's value; a missing one is reported and reads as empty.
	/// </summary>
	public static string GetAttribute(XmlElement element, string name)
	{
		if (!element.HasAttribute(name))
		{
			Debug.LogWarning("The <" + element.Name + "> element has no " + name + " attribute.");
			return string.Empty;
		}
		return element.GetAttribute(name);
	}

	/// <summary>
	/// The sprite manager whose sheet holds the entity's first animation, or its first limb's.
	/// </summary>
	public static SpriteManager GetSpriteManager(EntityBehavior entity)
	{
		AnimationReference[] anims = entity.GetComponentsInChildren<AnimationReference>(true);
		foreach (KeyValuePair<SpriteManager, Dictionary<string, Rect>> sheet in mgrToDimensionsDict)
		{
			if (anims.Length > 0 && sheet.Value.ContainsKey(anims[0].path))
			{
				return sheet.Key;
			}
		}
		Debug.LogWarning("No sprite sheet holds the animations of " + entity.name);
		return null;
	}

	public static bool GetIsXMLIPhone()
	{
		return currentPlatform == PlatformEnum.IOS;
	}

	public static float GetTopCameraEdge()
	{
		return cameraCentre.z + worldHalfHeight;
	}

	public static float GetBottomCameraEdge()
	{
		return cameraCentre.z - worldHalfHeight;
	}

	public static float GetLeftCameraEdge()
	{
		return cameraCentre.x - worldHalfWidth;
	}

	public static float GetRightCameraEdge()
	{
		return cameraCentre.x + worldHalfWidth;
	}

	public static float GetWorldScrollSpeed()
	{
		return instance.worldScrollSpeed;
	}

	/// <summary>
	/// The channel timer's beat: the sound effects queued since the last one play together.
	/// </summary>
	public void OnSoundChannelUpdate(ActionBlueprint action)
	{
		SongManager.PlaySoundEffects(null);
	}

	public void Pause()
	{
		if (isPaused)
		{
			return;
		}
		isPaused = true;
		Time.timeScale = 0;
		SongManager.QueueSoundEffect(SongManager.soundEffectNameDict["pause"]);
		SongManager.PlaySoundEffects(null);
		SongManager.Pause();
		if (pauseScreen != null)
		{
			pauseScreen.SetActiveRecursively(true);
		}
	}

	public void Resume()
	{
		if (!isPaused)
		{
			return;
		}
		isPaused = false;
		Time.timeScale = 1;
		SongManager.Resume();
		if (pauseScreen != null)
		{
			pauseScreen.SetActiveRecursively(false);
		}
	}

	public void ShowAccelerometerGUI(bool show)
	{
		if (accelerometerGUI != null)
		{
			accelerometerGUI.SetActiveRecursively(show);
		}
	}

	public void ShowAchievementGUI(bool show)
	{
		if (achievementGUI != null)
		{
			achievementGUI.SetActiveRecursively(show);
		}
	}

	/// <summary>
	/// The song is over: the player stops firing and the results come up: the level's top three,
	/// its local table and the leaderboard, whose score field ends in the level's and the
	/// difficulty's digits. Finishing alive unlocks the next level. A death after the song is over
	/// records nothing more.
	/// </summary>
	public void EndSong()
	{
		if (songEnded)
		{
			return;
		}
		songEnded = true;
		Debug.Log("The song is over: score " + player.score + ", kills " + player.kills);
		player.DisableFiring();
		string level = ToLevelLoader.levelToLoad;
		int levelNumber = System.Convert.ToInt32(level.Split('_')[1]);
		string playerName = PlayerPrefs.GetString("currentName");

		resultsScreen.SetActiveRecursively(true);
		highScore.SetScores(player.score, player.kills);
		if (playerName == string.Empty)
		{
			enterNameAlert.InitializeEnterNameAlert();
		}
		else
		{
			enterNameAlert.HideEnterNameAlert();
		}
		localScores.ProcessNewScore(playerName, level, player.score, player.kills, difficulty);
		AchievementManager.instance.RecordDifficultyCompletion();
		AchievementManager.instance.CheckAllDifficultyAchievement();
		OpenFeintController.ReportScore(player.score * 100 + levelNumber * 10 + difficulty, leaderboardId);
		if (!player.IsDying())
		{
			PlayerPrefs.SetInt("TSG_" + (levelNumber + 1) + "Unlock", 1);
		}
	}
}
