/*
 * Holds one timed action read from an XML element: a measure-and-beat time, an action type name,
 * and optional settings for shots and player modifiers. The XML constructor reads each attribute
 * when it is present and uses a default when it is absent. If any parse throws, the catch block
 * puts the time, name and most settings back to fixed defaults. GetActions starts at one element
 * and walks the following siblings named "action", building one blueprint per element in document
 * order.
 */
using System.Collections.Generic;
using System.Xml;

public class ActionBlueprint
{
    public int measure;
    public float beat;
    public string name;
    public XmlElement element;
    public readonly string projectileName;
    public readonly int durationMeasure;
    public readonly float durationBeat;
    //Player modifiers
    public readonly float damageScale;
    public readonly float speedScale;
    public readonly int absorbCap;
    public readonly float pulseScale;
    //Mode
    public readonly bool stagger;
    //Bullet Shoot
    public readonly float angle;
    public readonly int offset;
    public readonly int amount;
    public readonly float projSize;
    //Bullet shoot (Cont.) & Spawn
    public readonly int eq;

    /// <summary>
    /// Builds an action from an explicit time and name. Every setting is zero or empty except
    /// amount and eq, which are 1, and projSize keeps the float default of 0.
    /// </summary>
    public ActionBlueprint(int measure, float beat, string name, XmlElement element)
    {
        this.measure = measure;
        this.beat = beat;
        this.name = name;
        this.element = element;
        this.projectileName = string.Empty;
        this.durationMeasure = 0;
        this.durationBeat = 0;
        this.damageScale = 0;
        this.speedScale = 0;
        this.absorbCap = 0;
        this.pulseScale = 0;
        this.stagger = false;
        this.angle = 0;
        this.offset = 0;
        this.amount = 1;
        this.eq = 1;
    }

    public ActionBlueprint(XmlElement action)
    {
        this.element = action;
        try
        {
            // time has the form measure:beat, so "3:2.5" gives measure 3 and beat 2.5. A value
            // with no colon makes timeData[1] throw, which lands in the catch block.
            string[] timeData = TSGSystem.GetAttribute(action, "time").Split(':');
            this.measure = System.Convert.ToInt32(timeData[0]);
            // The beat is parsed with the invariant culture, so a dot is always the decimal
            // separator.
            this.beat = System.Convert.ToSingle(timeData[1], System.Globalization.CultureInfo.InvariantCulture);
            this.name = TSGSystem.GetAttribute(action, "type");
            if (action.HasAttribute("projectile"))
            {
                this.projectileName = action.GetAttribute("projectile");
            }
            else
            {
                this.projectileName = string.Empty;
            }
            if (action.HasAttribute("duration"))
            {
                string durationData = TSGSystem.GetAttribute(action, "duration");
                // A duration with a colon is read the same way as time, so "1:0.5" is 1 measure
                // and 0.5 beat. Any other value is not parsed and falls back to the 0:0.2 default.
                if (durationData.Contains(":"))
                {
                    string[] splitDurationData = TSGSystem.GetAttribute(action, "duration").Split(':');
                    this.durationMeasure = System.Convert.ToInt32(splitDurationData[0]);
                    this.durationBeat = System.Convert.ToSingle(splitDurationData[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    this.durationMeasure = 0;
                    this.durationBeat = 0.2f;
                }
            }
            else
            {
                this.durationMeasure = 0;
                this.durationBeat = 0.2f;
            }
            if (action.HasAttribute("damageScale"))
            {
                // Each attribute from here on follows the same pattern: parse it if present,
                // otherwise use a default. A malformed value throws and sends the whole action to
                // the catch defaults.
                this.damageScale = System.Convert.ToSingle(action.GetAttribute("damageScale"));
            }
            else
            {
                this.damageScale = 1f;
            }
            if (action.HasAttribute("speedScale"))
            {
                this.speedScale = System.Convert.ToSingle(action.GetAttribute("speedScale"));
            }
            else
            {
                this.speedScale = 1f;
            }
            if (action.HasAttribute("absorbCap"))
            {
                this.absorbCap = System.Convert.ToInt32(action.GetAttribute("absorbCap"));
            }
            else
            {
                this.absorbCap = 0;
            }
            if (action.HasAttribute("pulseScale"))
            {
                this.pulseScale = System.Convert.ToSingle(action.GetAttribute("pulseScale"));
            }
            else
            {
                this.pulseScale = 2f;
            }
            if (action.HasAttribute("stagger"))
            {
                this.stagger = System.Convert.ToBoolean(action.GetAttribute("stagger"));
            }
            else
            {
                this.stagger = false;
            }
            if (action.HasAttribute("angle"))
            {
                this.angle = System.Convert.ToSingle(action.GetAttribute("angle"));
            }
            else
            {
                this.angle = 0;
            }
            if (action.HasAttribute("offset"))
            {
                this.offset = System.Convert.ToInt32(action.GetAttribute("offset"));
            }
            else
            {
                this.offset = 0;
            }
            if (action.HasAttribute("amount"))
            {
                this.amount = System.Convert.ToInt32(action.GetAttribute("amount"));
            }
            else
            {
                // A missing amount gives 0 here, while the other constructor and the catch block
                // use 1.
                this.amount = 0;
            }
            if (action.HasAttribute("projSize"))
            {
                this.projSize = System.Convert.ToSingle(action.GetAttribute("projSize"));
            }
            else
            {
                this.projSize = 1f;
            }
            if (action.HasAttribute("eq"))
            {
                this.eq = System.Convert.ToInt32(action.GetAttribute("eq"));
            }
            else
            {
                this.eq = 0;
            }
        }
        catch
        {
            // Any parse failure ends up here. A bad attribute therefore yields an action at
            // measure 1, beat 1 with an empty name, and the constructor does not throw.
            this.measure = 1;
            this.beat = 1;
            this.name = string.Empty;
            this.projectileName = string.Empty;
            this.durationMeasure = 0;
            this.durationBeat = 0.2f;
            this.damageScale = 1f;
            this.speedScale = 1f;
            this.absorbCap = 0;
            this.pulseScale = 2f;
            this.stagger = false;
            this.angle = 0;
            this.offset = 0;
            this.amount = 1;
            this.eq = 1;
        }
    }

    /// <summary>
    /// Adds the given element, then each following sibling while that sibling exists and is named
    /// "action". A comment or other node between two action elements ends the walk. A null action
    /// throws at the NextSibling check.
    /// </summary>
    public static List<ActionBlueprint> GetActions(XmlElement action)
    {
        List<ActionBlueprint> actions = new List<ActionBlueprint>();
        while (true)
        {
            actions.Add(new ActionBlueprint(action));
            if (action.NextSibling != null && action.NextSibling.Name == "action")
            {
                action = action.NextSibling as XmlElement;
            }
            else
            {
                break;
            }
        }
        return actions;
    }
}
