using UnityEngine;

/// <summary>
/// Scrolls the scoreboard's list in view up and down with a mouse drag, as far as its rows reach
/// past the ones that fit on the screen.
/// </summary>
public class ScoreboardScroller : MonoBehaviour
{
	public ScoreboardManager scoreboardManager;
	public int visibleRows = 10;

	private float maxScroll;
	private bool scrollable;
	private bool dragging;
	private float lastMouseY;

	public void UpdateScrollHeight(int rows)
	{
		maxScroll = Mathf.Max(0, rows - visibleRows) * scoreboardManager.verticalSpace * 2;
	}

	public void SetIsScrollable(bool isScrollable)
	{
		scrollable = isScrollable;
	}

	public void ResetScrollHeight()
	{
		maxScroll = 0;
	}

	void Update()
	{
		if (!scrollable || !Input.GetMouseButton(0))
		{
			dragging = false;
			return;
		}
		if (dragging)
		{
			Transform list = scoreboardManager.GetActiveContainer().transform;
			Vector3 p = list.position;
			p.y = Mathf.Clamp(p.y + (Input.mousePosition.y - lastMouseY) / Screen.height, 0, maxScroll);
			list.position = p;
		}
		dragging = true;
		lastMouseY = Input.mousePosition.y;
	}
}
