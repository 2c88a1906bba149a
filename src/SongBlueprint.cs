/*
 * Holds one song's settings: name, tempo, a map from weapon behavior name to its list of tier
 * behaviors, enemy behaviors by name, and transcript verses. WeaponBehavior takes the length of a
 * tier list as that weapon's top tier. The constructor stores the given collections by reference
 * and sets startDelay to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public struct SongBlueprint
{
    public const float DEFAULT_DELAY = .18f;
    public const int DEFAULT_DELAY_SAMPLES = 79380;
    public string name;
    public readonly float tempo;
    public readonly Dictionary<string, List<RhythmBehaviorBlueprint>> weaponTierBehaviorsMap;
    public readonly Dictionary<string, RhythmBehaviorBlueprint> enemyBehaviorMap;
    public readonly List<RhythmBehaviorBlueprint> transcriptVerses;
    public readonly float startDelay;

    public SongBlueprint(string songName, float tempo,
                Dictionary<string, List<RhythmBehaviorBlueprint>> weaponTierBehaviorsMap,
                Dictionary<string, RhythmBehaviorBlueprint> enemyBehaviorMap,
                List<RhythmBehaviorBlueprint> transcriptVerses)
    {
        name = songName;
        this.tempo = tempo;
        this.weaponTierBehaviorsMap = weaponTierBehaviorsMap;
        this.enemyBehaviorMap = enemyBehaviorMap;
        this.transcriptVerses = transcriptVerses;
        startDelay = 0f;
    }
}
