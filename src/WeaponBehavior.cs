/*
 * Base weapon component on the player object. It tracks a behavior name and tier and turns timed
 * actions into shots. Upgrade stops once it reaches the tier count the current song lists for this
 * name, and Downgrade stops at tier 1. OnAction handles only "shoot" actions that name a
 * projectile, and only while the owner can fire. It converts the action's duration to seconds,
 * calls the overridable Fire, then passes the action's eq to the owner.
 */
using UnityEngine;

public class WeaponBehavior : MonoBehaviour
{
    public PlayerBehavior owner;
    public string behaviorName;
    public int curTier;

    public virtual void Awake()
    {
        owner = gameObject.GetComponent<PlayerBehavior>();
    }

    /// <summary>
    /// Changes the song behavior to be 'behaviorName' and 'tier'
    /// </summary>
    /// <param name="behaviorName">name of the behavior</param>
    /// <param name="tier">a tier from 1 - N of the map</param>
    public void ChangeBehavior(string behaviorName, int tier)
    {
        curTier = tier;
        this.behaviorName = behaviorName;
    }

    public void ChangeBehavior(string behaviorName)
    {
        ChangeBehavior(behaviorName, 1);
    }

    public void ChangeTier(int toTier)
    {
        ChangeBehavior(behaviorName, toTier);
    }

    public void Upgrade(bool toMax)
    {
        // Three entries in the current song's tier list mean tiers 1 to 3. A behavior name missing
        // from the map makes this lookup throw.
        int maxTiers = SongManager.GetCurrentSong().weaponTierBehaviorsMap[behaviorName].Count;
        if (curTier == maxTiers) // cannot upgrade anymore!
        {
            return;
        }
        if (toMax)
        {
            // Maximum upgrade goes straight to the top tier.
            ChangeTier(maxTiers);
        }
        else
        {
            ChangeTier(curTier + 1);
        }
    }

    public void Upgrade()
    {
        Upgrade(false);
    }

    public void Downgrade(bool toMin)
    {
        if (curTier == 1) // cannot downgrade anymore!
        {
            return;
        }
        if (toMin)
        {
            ChangeTier(1);
        }
        else
        {
            ChangeTier(curTier - 1);
        }
    }

    public void Downgrade()
    {
        Downgrade(false);
    }

    public void OnAction(ActionBlueprint action)
    {
        if (action.name == "shoot" && 
            owner != null && 
            owner.canFire)
        {
            string projectileName = action.projectileName;
            float angle = action.angle;
            float angleOffset = action.offset;
            int amount = action.amount;
            int durationMeasure = action.durationMeasure;
            float durationBeat = action.durationBeat;
            float duration = SongManager.ToSeconds(durationMeasure, durationBeat);
            float projSize = action.projSize;
            if (projectileName == string.Empty) // No projectile to access, so don't do anything
                return;
            // The arguments shift by one place: the base angle goes in as 0, the action's angle
            // becomes angleOffset, and its offset becomes posOffset, which moves the shot
            // sideways.
            Fire(projectileName, 0, angle, angleOffset, duration, projSize, amount);
            int eq = action.eq;
            owner.SyncEQ(eq);
        }
    }

    /// <summary>
    /// Does nothing here; each weapon subclass overrides it to spawn its projectiles.
    /// </summary>
    public virtual void Fire(string projectileName, float angle, float angleOffset, float posOffset, float duration, float projSize, int amount)
    {
        
    }

    public int GetCurrentTier()
    {
        return curTier;
    }

    public string GetBehaviorName()
    {
        return behaviorName;
    }
}
