/*
 * Explosion entity that plays "explode" on revive at a new draw layer and kills itself when an
 * animation completes.
 */
using UnityEngine;

public class ExplosionBehavior : EntityBehavior 
{
	public override void Awake() 
	{
		base.Awake();
	}
	
	public override void OnRevived() 
	{
		base.OnRevived();
		mySprite.PlayAnim("explode");
		mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(3));
	}
	
	public override void AnimCompleted() 
	{
		Kill(); 
	}
}
