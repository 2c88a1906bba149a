using UnityEngine;

/// <summary>
/// Holds the level selection's pages and slides them along so the selected one is on screen.
/// </summary>
public class LevelSelectionHolder : MonoBehaviour
{
    public int dlcSelection;
    public int maxDLC;
    public float speed = 1.8f;

    private int shownDLC;

    void Update()
    {
        if (shownDLC != dlcSelection)
        {
            shownDLC = dlcSelection;
            iTween.MoveTo(gameObject, iTween.Hash("x", (float)-dlcSelection, "time", 1f / speed));
        }
    }
}
