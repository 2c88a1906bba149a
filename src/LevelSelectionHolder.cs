using UnityEngine;

/// <summary>
/// Holds only inspector data for the level selection.
/// </summary>
public class LevelSelectionHolder : MonoBehaviour
{
    public int dlcSelection;
    public int maxDLC;
    public float speed = 1.8f;
}
