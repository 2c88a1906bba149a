/*
 * Countdown entity that brings its own sprite to the front in its idle animation, hides the
 * counter sprites from a given index up to index four, and kills any child objects that carry this
 * same component.
 */
using UnityEngine;

/// <summary>
/// Class that controls the countdown sprites.
/// </summary>
public class CountdownBehavior : EntityBehavior
{
	[SerializeField]
	private CountdownBehavior[] counterObjects;
	
	public override void Awake()
	{
		base.Awake ();
	}

	public override void OnRevived ()
	{
		base.OnRevived ();
	}

	public override void OnKilled ()
	{
		base.OnKilled ();
	}
	
	public void MoveCounterSpriteToFront()
	{ // move when instantiated
		mySprite.PlayAnim("idle");
		mySprite.hidden = false;
		spriteManager.MoveToFront(mySprite);
	}
	
	public void UpdateCounters(int counter)
	{
		// Hides slots from counter through index 4, so a counter of 3 hides slots 3 and 4, and a
		// counter of 5 or more hides none.
		for(int i = counter; i < 5; i++)
		{
			counterObjects[i].mySprite.hidden = true;
		}
	}

	public void KillChildCounters()
	{
		foreach (Transform child in transform)
		{
			// Children without a CountdownBehavior are skipped.
			CountdownBehavior counter = child.GetComponent<CountdownBehavior>();
			if (counter != null)
				counter.Kill();
		}
	}
}
