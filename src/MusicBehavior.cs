using UnityEngine;

[RequireComponent(typeof(RhythmTimer))]
/// <summary>
/// An extension of RhythmBehavior that includes support for music. Instantiates 
/// and sets the timing for the song after changes to the RhythmBehaviorBlueprint.
/// </summary>
public class MusicBehavior : MonoBehaviour {
    public RhythmTimer rhythmTimer;
	private bool _usingMusicTrack = false;

	private RhythmBehaviorBlueprint _behaviorBlueprint;

	//MEMBERS
	/// <summary>
	/// Whether this object should schedule its music track. Default is False; use ChangeBlueprint() to turn on.
	/// When setting to true, be certain that the behaviorBlueprint has been set with a valid RhythmBehaviorBlueprint.
	/// </summary>
	public bool usingMusicTrack 
	{
		get {
			return _usingMusicTrack;
		}
		set{
			// Setting the same value again does nothing, so link and unlink never run twice in a
			// row.
			if(_usingMusicTrack == value) {
				return;
			}
			_usingMusicTrack = value;

			//Safety clause stops random road bumps
            if(behaviorBlueprint.musicTrack == null) {
                return;
            }

			if(_usingMusicTrack) {
                SongManager.LinkObjectToMusic(gameObject, behaviorBlueprint.musicTrack);
			} else {
                SongManager.UnlinkObjectFromMusic(gameObject, behaviorBlueprint.musicTrack);
			}
		}
	}
	/// <summary>
	/// the RhythmBehaviorBlueprint of this object; used to initialize rhythmTimer and schedule the song.
	/// </summary>
    public RhythmBehaviorBlueprint behaviorBlueprint
    {
        get
        {
            return _behaviorBlueprint;
        }
        set
        {
            // A clip that is not registered with SongManager is rejected and the old blueprint
            // stays in place.
            if (value.musicTrack != null && 
                !SongManager.soundChannelWithAudioClipDict.ContainsKey(value.musicTrack))
            {
                Debug.Log("ERROR: Tried to change a MusicBehavior's RhythmBehaviorBlueprint to one with the non-registered audio clip ''" +
                    value.musicTrack.name);
                return;
            }

            // The old track is unlinked before the blueprint is swapped, since the setter unlinks
            // through the current blueprint.
            usingMusicTrack = false;
            _behaviorBlueprint = value;
        }
    }
    
	void Awake()
	{
        rhythmTimer = GetComponent<RhythmTimer>();
	}
    
	/// <summary>
	/// Changes what music track is linked to this object's RhythmBehaviorBlueprint. Automatically de-links the old track.
	/// </summary>
	/// <param name="newBehavior"></param>
	/// <param name="useImmediately"> Whether this object should immediately start using the new music or requires a further call to turn on.</param>
	public void ChangeBlueprint(RhythmBehaviorBlueprint newBehavior, bool useImmediately) {
        usingMusicTrack = false;
        behaviorBlueprint = newBehavior;
		// If the new blueprint was rejected, this links the old track again.
		usingMusicTrack = useImmediately;
	}

	/// <summary>
	/// Changes what music track is linked to this object's RhythmBehaviorBlueprint. Automatically de-links the old track.
	/// </summary>
	public void ChangeBlueprint(RhythmBehaviorBlueprint newBehavior)
	{
		ChangeBlueprint(newBehavior, false);
	}

	public void Stop()
	{
		if(rhythmTimer != null){
			rhythmTimer.Stop();
		}
		usingMusicTrack = false;
	}

    /// <summary>
    /// This throws when no blueprint has been set.
    /// </summary>
    public AudioClip GetMusicTrack() {
        return this.behaviorBlueprint.musicTrack;
    }
}
