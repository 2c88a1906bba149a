/*
 * Immutable description of one rhythm behavior. It holds a name, the audio clip looked up by track
 * name in SongManager's dictionary, total measures and beats, and the actions parsed from a root
 * action element and its following "action" siblings. A null root gives an empty action list.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public struct RhythmBehaviorBlueprint
{
    public readonly string behaviorName;
    public readonly AudioClip musicTrack;
    public readonly int totalMeasures;
    public readonly float totalBeats;
    public readonly List<ActionBlueprint> actions;

    public RhythmBehaviorBlueprint(string behaviorName, string musicTrack, int totalMeasures, float totalBeats, XmlElement behaviorRootAction)
    {
        this.behaviorName = behaviorName;
        this.musicTrack = SongManager.musicTrackNameDict[musicTrack];
        this.totalMeasures = totalMeasures;
        this.totalBeats = totalBeats;

        if (behaviorRootAction == null)
        {
            actions = new List<ActionBlueprint>();
        }
        else
        {
            actions = ActionBlueprint.GetActions(behaviorRootAction);
        }
    }
}
