/*
 * Drives a level's music from a song blueprint. Setup loads music-loop and sound-effect clips
 * once. LoadSong builds one AudioSource per clip plus three RhythmTimers, and PlayCurrentSong
 * starts a stopwatch that serves as the song clock. The baseline timer calls OnVerseChange at each
 * verse boundary, which swaps or rewinds the baseline loop, rewinds every channel and restarts the
 * transcript timer; transcript actions reach OnTranscriptEvent, which spawns enemy groups or
 * toggles player firing. Extra layers join in step with the current loop through LinkObjectToMusic
 * and PlayAndSyncMusicTrack, and all state is static, so one song runs at a time and Disable must
 * run before Setup works again.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Xml;
using System;

public class SongManager
{
    /// <summary>
    /// Set at the end of Setup and cleared by Disable; while true, further Setup calls only log and
    /// return.
    /// </summary>
    private static bool initialized;
	
	public static TSGSystem system;
	public static List<SongBlueprint> songs;
	/// <summary>
	/// Looping layer clips; their channels take the first musicTracks.Count slots of soundChannels.
	/// </summary>
	public static List<AudioClip> musicTracks;
	public static List<AudioClip> soundEffects;
	/// <summary>
	/// Rebuilt by LoadSong: music-track channels first, then one channel per sound effect in
	/// soundEffects order.
	/// </summary>
	public static AudioSource[] soundChannels;
    public static Dictionary<string, AudioClip> musicTrackNameDict;
    public static Dictionary<string, AudioClip> soundEffectNameDict;

    /// <summary>
    /// Beats per minute, with four beats per measure in every conversion below; 130 applies only
    /// until LoadSong copies the song's tempo.
    /// </summary>
    static float tempo = 130;
    static SongBlueprint curSong;
    /// <summary>
    /// One channel per clip; every play, stop, sync and volume call finds its AudioSource through
    /// this lookup.
    /// </summary>
    public static Dictionary<AudioClip, AudioSource> soundChannelWithAudioClipDict;
    /// <summary>
    /// Volumes captured by RecordVolumes right after LoadSong applies the default sound-effect
    /// levels.
    /// </summary>
    public static Dictionary<AudioSource, float> soundChannelOriginalVolumeDict;
    static bool songPlaying;
    static bool songInitialized;
    static System.DateTime startTime = new System.DateTime();
    /// <summary>
    /// Elapsed time here is the song clock: measure, beat, marker and sync math all read it, and
    /// Pause and Resume stop and restart it.
    /// </summary>
    public static Stopwatch songStopWatch;

    static float beatsPerSecond;

    static RhythmTimer baselineTimer;
    static RhythmTimer transcriptEventsTimer;
    static RhythmTimer soundChannelUpdateTimer;
    /// <summary>
    /// Index of the verse whose actions OnVerseChange most recently started; incremented at the end
    /// of each verse change.
    /// </summary>
    static int curVerse;
    static AudioSource baselineSoundChannel; // set to current song verse's musicTrack path upon verse switch
    /// <summary>
    /// One-based song measure at which the current verse began, read from the stopwatch at the
    /// verse change.
    /// </summary>
    static int verseStartMeasure;
    static HashSet<AudioClip> nextSfx; // the sound clip to play during the next update

    public static bool muted = false;
    /// <summary>
    /// Set through SetWindDownPhase and cleared by a resumeFire transcript event.
    /// </summary>
    static bool inWindDownPhase;

    public static void Setup(string songName)
    {
        // Check for misuse
	    if (SongManager.initialized)
	    {
		    UnityEngine.Debug.Log("NOTICE: Ignoring SongManager.Setup() call since it has already been called.");
		    return;
	    }

	    // Load list of all possible music tracks, and sound effects
	    SongManager.system = TSGSystem.GetInstance();
	    SongManager.songs = new List<SongBlueprint>();
	    SongManager.musicTracks = new List<AudioClip>();
	    SongManager.soundEffects = new List<AudioClip>();
        SongManager.musicTrackNameDict = new Dictionary<string, AudioClip>();
        SongManager.soundEffectNameDict = new Dictionary<string, AudioClip>();
        SongManager.soundChannelOriginalVolumeDict = new Dictionary<AudioSource, float>();

        UnityEngine.Object[] tempClips;
		// Non-free levels with a level name load from the downloaded music bundle unless the
		// no-bundle test flag is set; everything else loads locally.
		if (!LevelChecker.IsLevelFree(ToLevelLoader.levelToLoad) && ToLevelLoader.levelToLoad != null && !UnlockManager.IsTestNoBundleBuild)
        {
            // Load from downloaded asset bundle
            tempClips = DlcManager.instance.chosenLevel_MusicBundle.LoadAll();
        }
        else
        {
            // Load from local data directory
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                // In the editor, TSG_1 and TSG_2 music comes from Resources, while other levels
                // read the Android music package in the project's DLCPackages folder through a
                // file URL.
                if (Application.loadedLevelName == "TSG_1" || Application.loadedLevelName == "TSG_2" ||
                    ToLevelLoader.levelToLoad == "TSG_1" || ToLevelLoader.levelToLoad == "TSG_2")
                {
                    tempClips = Resources.LoadAll("Music Tracks/" + songName, typeof(AudioClip));
                }
                else
                {
                    string packageDirectory = "file://" + Application.dataPath + "/" + "DLCPackages/";
                    packageDirectory += "Android/";

                    WWW www = new WWW(packageDirectory + Application.loadedLevelName + "_musicPackage.unity3d");
                    tempClips = www.assetBundle.LoadAll();
                    www.assetBundle.Unload(false);
                    www.Dispose();
                }
            }
            else
            {
                // Dev testing version
                tempClips = Resources.LoadAll("Music Tracks/" + songName, typeof(AudioClip));
            }
        }

	    int skipCount = 0;  // there's junk that comes with the bundle, we don't want those in our music track arrays
        // Every clip not named song goes into the list and the name lookup; Dictionary.Add throws
        // if two clips share a name.
        for (int i = 0; i < tempClips.Length; i++)
        {
            if ((tempClips[i] as AudioClip).name == "song")
            {
                skipCount++;
                continue;
            }
            else
            {
                SongManager.musicTracks.Add(tempClips[i] as AudioClip);
                SongManager.musicTrackNameDict.Add(musicTracks[musicTracks.Count - 1].name, musicTracks[musicTracks.Count - 1]);
            }
	    }
		

        // SFX are already loaded in runtime
		tempClips = Resources.LoadAll("Sound Effects", typeof(AudioClip));
	    // Sound-effect names become the keys that AdjustSoundEffectsVolume and callers look up, so
	    // they must be unique here too.
	    for (int i = 0; i < tempClips.Length; i++)
	    {
		    SongManager.soundEffects.Add(tempClips[i] as AudioClip);
            SongManager.soundEffectNameDict.Add(soundEffects[soundEffects.Count - 1].name, soundEffects[soundEffects.Count - 1]);
	    }

        SongManager.soundChannelWithAudioClipDict = new Dictionary<AudioClip, AudioSource>();
        // All three timers live on the system's GameObject, which is where EndSong later finds and
        // stops them.
        SongManager.baselineTimer = system.gameObject.AddComponent<RhythmTimer>();
        SongManager.transcriptEventsTimer = system.gameObject.AddComponent<RhythmTimer>();
        SongManager.soundChannelUpdateTimer = system.gameObject.AddComponent<RhythmTimer>();
        SongManager.nextSfx = new HashSet<AudioClip>();
	    
	    songStopWatch = new Stopwatch();

        // One-time Setup Complete
        initialized = true;
    }

    public static void Pause()
    {
        // Stopping the stopwatch freezes GetCurMeasure, GetCurBeat and the marker checks while
        // every channel, music and effects alike, is paused.
        songStopWatch.Stop();
        songPlaying = false;

        foreach(AudioSource user in soundChannels)
        {
            user.Pause();
        }
    }
    public static void Resume()
    {
        songStopWatch.Start();
        songPlaying = true;

        // Only layers that still have linked objects in TSGSystem.gameObjectsUsingMusicTrackDict
        // resume; clips absent from that dictionary, such as sound effects, stay paused.
        foreach (AudioSource user in soundChannels)
        {
            AudioClip c = user.clip;
            HashSet<object> refCount = (TSGSystem.gameObjectsUsingMusicTrackDict.ContainsKey(c)) ? TSGSystem.gameObjectsUsingMusicTrackDict[c] : null;
            if (refCount != null && refCount.Count > 0)
            {
                user.Play();
            }
        }
        // Music track should always be synchronized
        baselineSoundChannel.Play();
    }
    public static void Mute(bool _mute)
    {
        // Covers every channel including the baseline; does nothing before LoadSong has created
        // channels.
        if (soundChannels != null) {
            foreach (AudioSource source in soundChannels)
            {
                UnityEngine.Debug.Log("channel: " + source.name);
                source.mute = _mute;
            }
        }
    }

	public static void Disable()
	{
		// Resets the flags and collections built by Setup and LoadSong so Setup can run again, and
		// also empties the current song blueprint's verse and behavior collections. The
		// RhythmTimer and AudioSource components stay on the system object; only the references
		// held here are dropped.
		initialized = false;
		songPlaying = false;
		songInitialized = false;
		system = null;
		songs.Clear();
		musicTracks.Clear();
		soundEffects.Clear();
		soundChannels = new AudioSource[0];
        musicTrackNameDict.Clear();
        soundEffectNameDict.Clear();
		curSong.transcriptVerses.Clear();
		curSong.weaponTierBehaviorsMap.Clear();
		curSong.enemyBehaviorMap.Clear();
		SongManager.soundChannelWithAudioClipDict.Clear();
        SongManager.soundChannelOriginalVolumeDict.Clear();

		baselineTimer = null;
		transcriptEventsTimer = null;
		soundChannelUpdateTimer = null;

		baselineSoundChannel = null;
		nextSfx.Clear();
	}

    public static void LoadSong(SongBlueprint song)
    {
	    // LoadSong relies on Setup having run, since it uses the timers, clip lists and system
	    // object created there.
	    if (song.transcriptVerses == null || song.transcriptVerses.Count == 0)
	    {
		    UnityEngine.Debug.Log("ERROR: The song passed into SongManager.LoadSong() has no verses.");
		    return;
	    }

	    // Setup RhythmTimers based on song's transcript, rounding verse measures up to the next multiple of 4 since music tracks are 4 measure loops
	    tempo = song.tempo;
	    // Tempo divided by 60 and then by 4; tempo 130 gives about 0.54.
	    beatsPerSecond = tempo / 60f / (4f);
	    curSong = song;
	    curVerse = 0;

	    List<ActionBlueprint> verseTimings = new List<ActionBlueprint>();
        verseTimings.Add(new ActionBlueprint(1, 1, "verse", null)); // add a dummy item at the beginning so that verse change message sent happens after verse 1; we shift entire song by 1 v-timing to compensate
	    // Each verse starts where the previous one ended: verse lengths 8, 4 and 8 give change
	    // points at measures 1, 9 and 13.
	    for (int i = 1; i < curSong.transcriptVerses.Count; i++)
	    {
		    verseTimings.Add(new ActionBlueprint(verseTimings[i - 1].measure + curSong.transcriptVerses[i - 1].totalMeasures, 1, "verse", null));
	    }
	    // The length passed is the last start minus one plus the last verse's length, which equals
	    // the sum of all verse lengths: 13 - 1 + 8 = 20 in that example.
	    baselineTimer.SetupAndStart(verseTimings, verseTimings[verseTimings.Count - 1].measure - 1 + curSong.transcriptVerses[curSong.transcriptVerses.Count - 1].totalMeasures, 0, OnVerseChange, false, 0f, false, false);

	    verseTimings = new List<ActionBlueprint>();
	    // A single action at beat 3 of a one-measure span drives TSGSystem's channel update;
	    // unlike the other timers this one is started with the fifth argument true.
	    verseTimings.Add(new ActionBlueprint(1, 3, "soundChannelUpdate", null));
	    soundChannelUpdateTimer.SetupAndStart(verseTimings, 1, 0, system.OnSoundChannelUpdate, true, 0f, false, false);

	    // Verse 0's actions start at once; OnVerseChange restarts them at the dummy measure-1
	    // change, after which later verses follow in order.
	    transcriptEventsTimer.SetupAndStart(curSong.transcriptVerses[0].actions, curSong.transcriptVerses[0].totalMeasures, curSong.transcriptVerses[0].totalBeats, OnTranscriptEvent, false, 0f, false, false);

	    verseTimings = new List<ActionBlueprint>();
	    for (int i = 0; i < 16; i++)
		    verseTimings.Add(new ActionBlueprint(1, 1 + i * 0.25f, "soundEffectUpdate", null));

        // Create sound sources for all audioclips programmatically
		soundChannelWithAudioClipDict.Clear();
	    // Music-track channels loop and sound-effect channels play once; with M music tracks,
	    // effects occupy indices M onward.
	    soundChannels = new AudioSource[musicTracks.Count + soundEffects.Count];
        for (int i = 0; i < musicTracks.Count; i++) {

            soundChannels[i] = system.gameObject.AddComponent<AudioSource>();
            AudioSource channel = soundChannels[i];

            channel.loop = true;
            channel.clip = musicTracks[i];
            channel.playOnAwake = false;

            soundChannelWithAudioClipDict.Add(channel.clip, channel);
        }

        for (int i = 0; i < soundEffects.Count; i++)
        {

            soundChannels[musicTracks.Count + i] = system.gameObject.AddComponent<AudioSource>();
            AudioSource channel = soundChannels[musicTracks.Count + i];

            channel.loop = false;
            channel.clip = soundEffects[i];
            channel.playOnAwake = false;

            soundChannelWithAudioClipDict.Add(channel.clip, channel);
        }

	    // Set default volumes
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer)
			AdjustSoundEffectsVolume();
	    else
			AdjustSoundEffectsVolumeWeb();
        
	    // Throws KeyNotFoundException if the first verse's track was not among the loaded music
	    // tracks.
	    baselineSoundChannel = soundChannelWithAudioClipDict[curSong.transcriptVerses[0].musicTrack];
	    baselineSoundChannel.mute = false; // the main track is never muted by default
	    verseStartMeasure = 1;

        // Populate pooler with 20 basic enemies to alleviate performance strain
	    if (!TSGSystem.GetIsXMLIPhone())
	    {
            // Recorded after the default volumes above, so the stored originals include those
            // adjustments.
            RecordVolumes();
            foreach (KeyValuePair<string, GameObject> item in Recycler.prefabMap)
            {
                var resName = item.Key.ToLower();
                if (resName.Contains("enemy"))
                {
                    Recycler.PopulateObjectPool(item.Key, 20);
                }
                else if (resName.Contains("bullet"))
                {
                    if (resName == "bullete")
                    {
                        Recycler.PopulateObjectPool(item.Key, 90);
                    }
                    else
                    {
                        Recycler.PopulateObjectPool(item.Key, 50);
                    }
                }
                else
                {
                    Recycler.PopulateObjectPool(item.Key, 1);
                }
            }
	    }
	    else
	    {
            RecordVolumes();
            foreach (KeyValuePair<string, GameObject> item in Recycler.prefabMap)
            {
                var resName = item.Key.ToLower();
                if (resName.Contains("enemy"))
                {
                    Recycler.PopulateObjectPool(item.Key, 12);
                }
                else if (resName.Contains("bullet"))
                {
                    if (resName == "bullete")
                    {
                        Recycler.PopulateObjectPool(item.Key, 80);
                    }
                    else
                    {
                        Recycler.PopulateObjectPool(item.Key, 50);
                    }
                }
                else
                {
                    Recycler.PopulateObjectPool(item.Key, 1);
                }
            }
	    }

        // PlayerPrefs.GetInt returns 0 when the key is absent, so channels start unmuted unless a
        // nonzero mute value was saved.
        if (PlayerPrefs.GetInt("mute") != 0)
        {
            SongManager.muted = true;
            SongManager.Mute(true);
        }
    }

    public static void AdjustSoundEffectsVolume()
    {
        // Each lookup goes name to clip to channel; a missing name throws KeyNotFoundException.
        SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["swapWeapons"]].volume = 0.4f;
        SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["powerUp"]].volume = 0.7f;
        SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["pause"]].volume = 0.66f;
    }

	public static void AdjustSoundEffectsVolumeWeb()
	{
		SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["swapWeapons"]].volume = 0.32f;
		SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["powerUp"]].volume = 0.48f;
		SongManager.soundChannelWithAudioClipDict[SongManager.soundEffectNameDict["pause"]].volume = 0.58f;
	}

	private static void RecordVolumes()
	{
        // Dictionary.Add throws on a channel already recorded; LoadSong creates fresh AudioSource
        // components on each call, so these are new keys.
        foreach(AudioSource channel in SongManager.soundChannels)
        {
            soundChannelOriginalVolumeDict.Add(channel, channel.volume);
        }
	}

    public static void PlayCurrentSong()
    {
        // Starts the stopwatch and the baseline together so song-clock time and audio position
        // begin at the same moment; startTime is wall-clock time only.
        startTime = System.DateTime.Now;

        baselineSoundChannel.Play();
        songStopWatch.Start();

        songPlaying = true;
        songInitialized = true;
    }

    public static void OnVerseChange(ActionBlueprint action)
    {
        // Update the verse beginning
        verseStartMeasure = SongManager.GetCurMeasure();

	    List<ActionBlueprint> verseTimings = new List<ActionBlueprint>();

	    // With 3 verses, the call made while curVerse is 3, after the last verse, ends the song.
	    if (curVerse >= curSong.transcriptVerses.Count)
	    {
		    EndSong();
		    return;
	    }

        // Add next verse time
        RhythmBehaviorBlueprint curVerseBlueprint = curSong.transcriptVerses[curVerse];
        // The next change is placed one measure past this verse's length on the restarted timer:
        // an 8-measure verse puts it at measure 9, beat 1.
        verseTimings.Add(new ActionBlueprint(curVerseBlueprint.totalMeasures + 1, 1 /* rhythm behaviors are indexed at 1 */, "verse", null));
        baselineTimer.SetupAndStart(verseTimings, 1000000 /* looping is false anyway */, 0, OnVerseChange, false, 0f, false, false);

        // Update curVerse
	    if (curVerse < curSong.transcriptVerses.Count)
	    {
		    // The seventh argument is true here, while LoadSong passes false for the first start
		    // of verse 0.
		    transcriptEventsTimer.SetupAndStart(curVerseBlueprint.actions, curVerseBlueprint.totalMeasures, curVerseBlueprint.totalBeats, OnTranscriptEvent, false, 0f, true, false);
            // Update the music track, swap if necessary
            AudioSource newChannel = soundChannelWithAudioClipDict[curVerseBlueprint.musicTrack];
            // Same track: rewind it to line up with the verse start; different track: stop the old
            // one and start the new one from its beginning.
            if (newChannel == baselineSoundChannel)
            {
                // Sync up all music tracks to first measure, restart 
                baselineSoundChannel.timeSamples = 0;
            }
            else
            {
                baselineSoundChannel.Stop();
                baselineSoundChannel = newChannel;
                // Start the new baseline track
                baselineSoundChannel.Play();
            }

            // Sync up all music tracks when verse ends
            foreach (AudioSource s in soundChannels)
            {
                // Rewinding every channel, effects included, keeps running layers aligned to the
                // verse start that PlayAndSyncMusicTrack measures from.
                s.timeSamples = 0;
            }
	    }

        curVerse++;
    }

    public static void OnTranscriptEvent(ActionBlueprint action)
    {
	    // Dispatches on the action name; empty names and names other than spawn, ceaseFire and
	    // resumeFire do nothing.
	    string tag = action.name;
	    if (tag == string.Empty)
	    {
		    return;
	    }

	    XmlElement elem = action.element;
	    if (tag == "spawn")
	    {
            string rType = TSGSystem.GetAttribute(elem, "enemy");
            // XmlElement.GetAttribute returns an empty string for a missing attribute, and
            // Convert.ToInt16 throws on an empty or non-numeric amount.
            int am = Convert.ToInt16(elem.GetAttribute("amount"));  // amount of spawns in the group
            // Spawn multiple enemies - one group

            // Receive multiple and assign to group; the group is set here
            EnemyGroup eGroup = Recycler.RecycleGroup<EnemyGroup>();

            string moveType = elem.GetAttribute("moveType");

            string shape = elem.GetAttribute("shape");
            string exit = elem.GetAttribute("exit");
            string fill = elem.GetAttribute("fill");
            // fill, cameo and normal count as set only when they are exactly the string true.
            if(fill == "true") {
                eGroup.SetRespawn(true);
            } else {
                eGroup.SetRespawn(false);
            }
            string cameo = elem.GetAttribute("cameo");
            if(cameo == "true") {
                eGroup.SetCameo(true);
            } else {
                eGroup.SetCameo(false);
            }

            string normal = elem.GetAttribute("normal");
            if(normal == "true") {
                eGroup.SetNormal(true);
            } else {
                eGroup.SetNormal(false);
            }
            // A spawnPoint such as 0.5,1.2 fixes the spawn and clears noRandomSpawn; a value
            // without a comma is ignored.
            string spawnPt = elem.GetAttribute("spawnPoint");
            bool noRandomSpawn = true;
            if (spawnPt != string.Empty)
            {
                string[] sPt = spawnPt.Split(',');
                if (sPt.Length > 1)
                {
                    noRandomSpawn = false;
                    eGroup.SetSpawn(new Vector2(float.Parse(sPt[0]), float.Parse(sPt[1])));
                }
            }

            string randomSpawn = elem.GetAttribute("randomSpawn");
            // Random placement is skipped for fill and cameo groups even when randomSpawn is
            // present.
            if (randomSpawn != string.Empty && fill != "true" && cameo != "true")
            {
                noRandomSpawn = false;
                // Randomly pick a shape
                if (moveType != "train")
                {
                    // UnityEngine.Random.Range with int arguments excludes the upper bound:
                    // prefabs with WanderingEnemyBehavior get horiz, vert or circle, others may
                    // also get point, and train groups always become point.
                    if (Recycler.prefabMap[rType].GetComponent<WanderingEnemyBehavior>())
                    {
                        switch (UnityEngine.Random.Range(1, 4))
                        {
                            case 1:
                                shape = "horiz";
                                break;
                            case 2:
                                shape = "vert";
                                break;
                            case 3:
                                shape = "circle";
                                break;
                        }
                    }
                    else
                    {
                        switch (UnityEngine.Random.Range(1, 5))
                        {
                            case 1:
                                shape = "horiz";
                                break;
                            case 2:
                                shape = "vert";
                                break;
                            case 3:
                                shape = "circle";
                                break;
                            case 4:
                                shape = "point";
                                break;
                        }
                    }
                }
                else
                {
                    shape = "point";
                }

                // Randomly pick a move type
                if (shape == "point")
                {
                    // Point groups become individual unless they are trains; other shapes get
                    // coordinated or individual with equal odds.
                    if (moveType != "train")
                    {
                        moveType = "individual";
                    }
                }
                else
                {
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            moveType = "coordinated";
                            break;
                        case 1:
                            moveType = "individual";
                            break;
                    }
                }

                // An amount of 5 becomes anything from 3 to 6.
                am = randomSpawnAmount(am);

                // Randomly pick a spawn location
                int spawnDir = UnityEngine.Random.Range(0, 3);
                // Side rows and top columns are pushed out by enemyWidth times am, so with am 4 a
                // horizontal row from the left starts at x = -0.3475; points use one enemyWidth,
                // circles a fixed extra margin.
                float enemyWidth = 0.086875f;
                switch (spawnDir)
                {
                    case 0:
                        // left
                        if (shape == "horiz")
                        {
                            eGroup.SetSpawn(new Vector2(-enemyWidth * am, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        else if (shape == "point" || shape == "vert")
                        {
                            eGroup.SetSpawn(new Vector2(-enemyWidth, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        else if (shape == "circle")
                        {
                            eGroup.SetSpawn(new Vector2(-enemyWidth - 0.2f, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        break;
                    case 1:
                        // top
                        if (shape == "point" || shape == "horiz")
                        {
                            eGroup.SetSpawn(new Vector2(UnityEngine.Random.Range(0.1f, 0.9f), 1f + enemyWidth));
                        }
                        else if (shape == "vert")
                        {
                            eGroup.SetSpawn(new Vector2(UnityEngine.Random.Range(0.1f, 0.9f), 1f + enemyWidth * am));
                        }
                        else if (shape == "circle")
                        {
                            eGroup.SetSpawn(new Vector2(UnityEngine.Random.Range(0.1f, 0.9f), 1f + 0.3f));
                        }
                        break;
                    case 2:
                        // right
                        if (shape == "horiz")
                        {
                            eGroup.SetSpawn(new Vector2(enemyWidth * am + 1, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        else if (shape == "point" || shape == "vert")
                        {
                            eGroup.SetSpawn(new Vector2(enemyWidth + 1, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        else if (shape == "circle")
                        {
                            eGroup.SetSpawn(new Vector2(enemyWidth + 1 + 0.2f, UnityEngine.Random.Range(0.5f, 1f)));
                        }
                        break;
                }

            }

            // Assign all group settings now, after they are all received
            eGroup.Setup(rType, am, EnemyGroup.moveTypeDict[moveType], EnemyGroup.spawnShapeDict[shape], noRandomSpawn);
            eGroup.Revive();

            if (exit != string.Empty)
            {
                // exit is measure:beat relative to the current verse: with the verse starting at
                // measure 9, 3:2.5 becomes measure 11, and ToSeconds(10, 1.5) at tempo 120 is 0.5
                // × 41.5 = 20.75 seconds.
                int colonIndex = exit.IndexOf(":");
                int exitMeasure = int.Parse(exit.Substring(0, colonIndex)) + GetCurVerseStartMeasure() - 1;
                float exitBeat = float.Parse(exit.Substring(colonIndex + 1), System.Globalization.CultureInfo.InvariantCulture);
                eGroup.SetExitTime(SongManager.ToSeconds(exitMeasure - 1, exitBeat - 1));
            }
	    }
	    else if (tag == "ceaseFire")
	    {
		    TSGSystem.player.DisableFiring();
	    }
	    else if (tag == "resumeFire")
	    {
		    // A resumeFire event also ends the wind-down phase as firing returns.
		    if (SongManager.IsInWindDownPhase())
		    {
			    SongManager.SetWindDownPhase(false);
		    }
		    TSGSystem.player.EnableFiring();
	    }
    }

    private static int randomSpawnAmount(int enemyCount)
    {
        // Counts of 2 or less are kept; larger counts change by -2 to +1 because the int upper
        // bound is exclusive, so 3 can drop to 1.
        if (enemyCount <= 2)
        {
            return enemyCount;
        }
        return enemyCount + UnityEngine.Random.Range(-2, 2);
    }

    public static void EndSong()
    {
        // Stops every RhythmTimer on the system object, not only the three created in Setup,
        // before handing off to TSGSystem.
        foreach (RhythmTimer r in system.GetComponents<RhythmTimer>())
	    {
            r.Stop();
	    }
        
        TSGSystem.GetInstance().EndSong();
    }

    // Setter methods for the entire song/certian target sound channels
    public static void SetVolume(float volume)
    {
        // Overwrites the per-effect defaults set in LoadSong and leaves
        // soundChannelOriginalVolumeDict unchanged.
        foreach (AudioSource channel in soundChannels)
        {
            channel.volume = volume;
        }
    }

    // Starts playing a sound, if it isn't already, and syncs it to the baseline song
    public static void PlayAndSyncMusicTrack(AudioClip musicTrack, float volume)
    {
        // Throws KeyNotFoundException if musicTrack has no channel.
        AudioSource newChannel = soundChannelWithAudioClipDict[musicTrack];

        // Don't restart track
        if (newChannel.isPlaying)
        {
            newChannel.volume = volume;
            return;
        }

        // Try to figure out, from verse start measure, which measure in the music track we are on now
        // Find measure length of the music track in the current song, using the official tempo (this is what the track lengths were based on)
        int trackMeasureLength = (int)Mathf.Round(musicTrack.length * tempo / 240);
        // Whole loops completed since the verse start, by integer division: at measure 14 in a
        // verse that began at 9, (14 - 9) / 4 = 1.
        int measuresIter = (GetCurMeasure() - GetCurVerseStartMeasure()) / trackMeasureLength;

        newChannel.Play();
	    newChannel.volume = volume;
        // The position is song time minus the start of the current loop, ToSeconds(9 + 4 × 1 - 1,
        // 0) ≈ 22.15 s at tempo 130; at 24 s elapsed that leaves 1.85 s, about 81,400 samples at
        // 44,100 Hz.
        newChannel.timeSamples = (int)(musicTrack.frequency * (songStopWatch.ElapsedMilliseconds * 0.001f - ToSeconds(GetCurVerseStartMeasure() + trackMeasureLength * measuresIter - 1, 0)));
    }
    public static void PlayAndSyncMusicTrack(AudioClip musicTrack) {
        // Same as the two-argument form at full volume.
        PlayAndSyncMusicTrack(musicTrack, 1f);
    }

    // Add a musical reference to keep track of
    public static void LinkObjectToMusic(UnityEngine.Object obj, AudioClip musicTrack)
    {
        // A null object or clip is ignored.
        if (obj == null || musicTrack == null) return;

        // Start the reference music sound if nothing is playing it already
        if (TSGSystem.gameObjectsUsingMusicTrackDict[musicTrack].Count - 1 <= 0)
        {
            PlayAndSyncMusicTrack(musicTrack);
        }
        TSGSystem.gameObjectsUsingMusicTrackDict[musicTrack].Add(obj);
    }

    // Remove a musical reference
    public static void UnlinkObjectFromMusic(UnityEngine.Object obj, AudioClip musicTrack)
    {
        if (obj == null || musicTrack == null) return;

        TSGSystem.gameObjectsUsingMusicTrackDict[musicTrack].Remove(obj);
        
        // If no one is referencing the music, disable the music track altogether
        if (TSGSystem.gameObjectsUsingMusicTrackDict[musicTrack].Count - 1 <= 0)
        {
            soundChannelWithAudioClipDict[musicTrack].Stop();
        }
    }

    /*
	    Sound effects queueing stuff; instead of spamming beat events with sounds and overwriting, etc.
        Maintains a list of clips that should play for the next beat event and plays them all at once.
    */
    public static void QueueSoundEffect(AudioClip soundEffect)
    {
        // HashSet ignores repeats, so a clip queued several times before the next PlaySoundEffects
        // plays once.
        nextSfx.Add(soundEffect);
    }

    public static void QueueNextVerse_MidBoss() 
    {
        List<ActionBlueprint> verseTimings = new List<ActionBlueprint>();
        // verseTimings becomes the current verse's own action list, so the appended verse action
        // stays in the song blueprint after this call.
        verseTimings = SongManager.GetCurrentSong().transcriptVerses[SongManager.GetCurVerse()].actions;

        // Add next verse time
        RhythmBehaviorBlueprint curVerseBlueprint = curSong.transcriptVerses[curVerse];
        verseTimings.Add(new ActionBlueprint(curVerseBlueprint.totalMeasures + 1, 1 /* rhythm behaviors are indexed at 1 */, "verse", null));
        // Firing is disabled and both timers restart with OnVerseChange as their callback, so the
        // transcript timer's run also leads to a verse change.
        TSGSystem.player.DisableFiring();
        baselineTimer.SetupAndStart(verseTimings, 1000000 /* looping is false anyway */, 0, OnVerseChange, false, 0f, false, false);
        transcriptEventsTimer.SetupAndStart(verseTimings, 1, 0, OnVerseChange, false, 0f, true, false);
    }

	public static void QueueNextVerse_Boss()
	{
		List<ActionBlueprint> verseTimings = new List<ActionBlueprint>();
		verseTimings = SongManager.GetCurrentSong().transcriptVerses[SongManager.GetCurVerse()].actions;

		// Add next verse time
		RhythmBehaviorBlueprint curVerseBlueprint = curSong.transcriptVerses[curVerse];
		verseTimings.Add(new ActionBlueprint(curVerseBlueprint.totalMeasures + 1, 1 /* rhythm behaviors are indexed at 1 */, "verse", null));
		// The beat arguments count up to the next multiple of 16 in GetCurBeat and the measure
		// argument up to the next multiple of 8 in GetCurMeasure: beat 37 and measure 13 give 11
		// and 3, and beat 32 gives 16, not 0.
		baselineTimer.SetupAndStart(verseTimings, 1000000 /* looping is false anyway */, 16 - GetCurBeat() % 16, OnVerseChange, false, 0f, false, false);
		transcriptEventsTimer.SetupAndStart(verseTimings, 8 - GetCurMeasure() % 8, 16 - GetCurBeat() % 16, OnVerseChange, false, 0f, true, false);
	}

    public static void PlaySoundEffects(List<ActionBlueprint> actions)
    {
        // Play all the sound effects that are queued
        foreach (AudioClip sfx in nextSfx)
        {
            // Queued clips play together on their own channels; AudioSource.Play on a channel
            // already playing restarts it from the beginning.
            soundChannelWithAudioClipDict[sfx].Play();
        }

        // Clear queue
        nextSfx.Clear();
    }

    public static void SetWindDownPhase(bool _windDownPhase)
    {
	    inWindDownPhase = _windDownPhase;
    }

    public static bool IsInWindDownPhase()
    {
	    return inWindDownPhase;
    }

    /*
	    Getter methods
    */
    public static bool SongPlaying()
    {
        return songPlaying;
    }
    public static bool SongInitialized()
    {
        return songInitialized;
    }
    public static System.DateTime GetStartTime()
    {
        return startTime;
    }
    public static float GetTempo()
    {
        return tempo;
    }

    // Is the current song passed the measure and beat describing some time point? - millisecond check
    public static bool CheckIfMarkerPassed(int measure, float beat)
    {
	    // Measure and beat are one-based: measure 3, beat 2 at tempo 120 is 0.5 × (8 + 1) = 4.5 s,
	    // so the marker passes after 4500 ms of unpaused play.
	    return songStopWatch.ElapsedMilliseconds > 1000 * (60f / SongManager.tempo * (4 * (measure - 1) + (beat - 1)));
    }
	public static bool CheckIfMarkerPassed(int measure, float beat, float timeOffset)
	{
		// timeOffset seconds are taken off the elapsed time, so the same marker passes that much
		// later.
		return songStopWatch.ElapsedMilliseconds - (timeOffset * 1000) > 1000 * (60f / SongManager.tempo * (4 * (measure - 1) + (beat - 1)));
	}

    // Converts a musicial time measurment to time elapsed in seconds
    public static float ToSeconds(int measures, float beats)
    {
	    // Counts here are used as given, with no one subtracted: ToSeconds(1, 1) at tempo 120 is
	    // 0.5 × 5 = 2.5 s.
	    return (60f / tempo * (4 * (measures) + (beats)));
    }

    public static SongBlueprint GetCurrentSong()
    {
        return curSong;
    }
    public static AudioSource GetBaselineSoundChannel()
    {
        return baselineSoundChannel;
    }
    public static int GetCurVerseStartMeasure()
    {
	    return SongManager.verseStartMeasure;
    }
    public static int GetCurMeasure()
    {
        // One-based: at tempo 130, 10 s elapsed gives 1 + (int)5.41 = 6.
        return 1 + (int)(songStopWatch.ElapsedMilliseconds / 1000f * tempo / 240f);
    }
    public static int GetCurBeat()
    {
        // One-based: at tempo 120, 30 s elapsed gives 1 + 60 = 61.
        return 1 + (int)(songStopWatch.ElapsedMilliseconds / 1000f * tempo / 60f);
    }
    public static int GetCurVerse()
    {
        return SongManager.curVerse;
    }
    public static float GetBeatsPerSecond()
    {
	    // Set in LoadSong; 0 before any song is loaded.
	    return beatsPerSecond;
    }
}
