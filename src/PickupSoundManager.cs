/*
 * Loads a per-level pickup sound once into shared static state, falling back to a generic clip,
 * for GetPickupSound to return until Clear empties it.
 */
using UnityEngine;

public class PickupSoundManager  {

    static AudioClip pickupSound;

    public static void AssignPickupSound() {
        string levelName;
        // A pending level name is used in place of the current scene, so the sound matches the
        // level about to load.
        if (ToLevelLoader.levelToLoad != null) {
            levelName = ToLevelLoader.levelToLoad;
        } else {
            levelName = Application.loadedLevelName;
        }

        string levelPath = "Sound Effects/PowerUp/" + levelName + "/powerUp";

        pickupSound = (AudioClip)Resources.Load(levelPath, typeof(AudioClip));

        // With no clip for the level, the shared generic powerUp clip is loaded and a warning is
        // logged.
        if (pickupSound == null) {
            pickupSound = (AudioClip)Resources.Load("Sound Effects/PowerUp/powerUp", typeof(AudioClip));
            Debug.LogWarning("Could not find a custom pickup sound at " + levelPath + "\nDefaulting to basic powerUp sound.");
        }
    }

    public static AudioClip GetPickupSound() {
        return pickupSound;
    }

    public static void Clear() {
        PickupSoundManager.pickupSound = null;
    }
}
