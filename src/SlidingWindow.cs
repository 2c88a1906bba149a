using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pages through a row of item windows in the info box. A drag across it of more than
/// dragToPage pixels shows the next or previous window, moving the row along by one window, and
/// the set's dots follow.
/// </summary>
public class SlidingWindow : MonoBehaviour
{
	public enum windowSet { weapon, pickup, enemy, boss }

	public static bool isActive;
	public List<GameObject> snappers = new List<GameObject>();
	public windowSet thisSet;
	public float dragToPage = 60.0f;

	private int shown;
	private bool dragging;
	private float dragStartX;

	void Update()
	{
		if (!isActive || snappers.Count == 0)
		{
			dragging = false;
			return;
		}
		if (shown >= snappers.Count)
		{
			shown = 0;
		}
		if (Input.GetMouseButtonDown(0) && guiTexture != null && guiTexture.HitTest(Input.mousePosition))
		{
			dragging = true;
			dragStartX = Input.mousePosition.x;
		}
		else if (dragging && Input.GetMouseButtonUp(0))
		{
			dragging = false;
			float drag = Input.mousePosition.x - dragStartX;
			if (drag < -dragToPage && shown + 1 < snappers.Count)
			{
				Show(shown + 1);
			}
			else if (drag > dragToPage && shown > 0)
			{
				Show(shown - 1);
			}
		}
	}

	private void Show(int index)
	{
		snappers[shown].SetActiveRecursively(false);
		shown = index;
		snappers[shown].SetActiveRecursively(true);
		Transform row = snappers[shown].transform.parent;
		row.localPosition = new Vector3(-shown, row.localPosition.y, row.localPosition.z);

		List<InfoDot> dots = thisSet == windowSet.weapon ? InfoSetup.weaponTextures
			: thisSet == windowSet.pickup ? InfoSetup.pickupTextures
			: thisSet == windowSet.enemy ? InfoSetup.enemyTextures
			: InfoSetup.bossTextures;
		for (int i = 0; i < dots.Count; i++)
		{
			dots[i].toggle(i == shown);
		}
	}
}
