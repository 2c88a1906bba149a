/*
 * Action blueprint for enemies. It runs the base XML parsing, then reads time and type again. If
 * that second read fails, it logs a warning and falls back to measure 1, beat 1 and an empty name.
 * Its GetActions walks consecutive "action" siblings like the base version but builds this
 * subclass.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class EnemyActionBlueprint : ActionBlueprint
{
    public EnemyActionBlueprint(int measure, float beat, string name, XmlElement element) : base(measure, beat, name, element)
    {
        this.measure = measure;
        this.beat = beat;
        this.name = name;
        this.element = element;
    }

    public EnemyActionBlueprint(XmlElement action): base(action)
    {
        this.element = action;
        try
        {
            // These assignments replace the base values for measure, beat and name. All other
            // settings keep what the base constructor parsed or defaulted.
            string[] timeData = TSGSystem.GetAttribute(action, "time").Split(':');
            this.measure = System.Convert.ToInt32(timeData[0]);
            this.beat = System.Convert.ToSingle(timeData[1], System.Globalization.CultureInfo.InvariantCulture);
            this.name = TSGSystem.GetAttribute(action, "type");
        }
        catch
        {
            Debug.LogWarning("ERROR: Could not Setup the enemy.");
            this.measure = 1;
            this.beat = 1;
            this.name = string.Empty;
        }
    }

    /// <summary>
    /// new hides the base static method, so the name the caller writes decides which version runs.
    /// </summary>
    public static new List<ActionBlueprint> GetActions(XmlElement action)
    {
        List<ActionBlueprint> actions = new List<ActionBlueprint>();
        while (true)
        {
            actions.Add(new EnemyActionBlueprint(action));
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
