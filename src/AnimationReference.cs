/*
 * Component holding public animation fields plus a protected Rect, which callers set from four
 * integers or a Rect and read back with GetBox.
 */
using UnityEngine;

public class AnimationReference : MonoBehaviour
{
    public string type;
    public string path;
    public int rows;
    public int cols;
    public int frames;
    public float framerate;
    public bool looping;

    protected Rect box;

    public void SetBox(int x, int y, int width, int height)
    {
        box = new Rect(x, y, width, height);
    }

    public void SetBox(Rect box)
    {
        this.box = box;
    }

    public Rect GetBox()
    {
        return box;
    }
}
