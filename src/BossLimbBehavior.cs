/*
 * Handles one damageable boss part that belongs to a parent BossBehavior. Awake scales health by
 * difficulty and builds a hidden sprite from the part's AnimationReference components.
 * ReduceHealth plays hit or death animations and reports a death to the boss through KillLimb. For
 * the part named Head it also updates the boss health bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossLimbBehavior : MonoBehaviour {
	
	public float health = 50f;
	public float maxHealth = 50f;
	
	public bool isShooting;
	
	public Sprite mySprite;
	public bool invincible;
	public bool alive;//if they are still dangerous and killable
	
	public GameObject[] firingPoints;
	
	protected AnimationReference[] anims;
	protected SpriteManager myMgr;
	protected BossBehavior boss;
	
	
	void Awake () {
		
		//increase health by 20% for each difficulty level
		maxHealth = maxHealth + (maxHealth * TSGSystem.difficulty * .2f);
		// Difficulty 2 turns 50 into 50 + 50*2*0.2 = 70.
		health = health + (health * TSGSystem.difficulty * .2f);
		
		// The boss must be the direct parent, and myMgr must be set before SetupSprite reads it.
		boss = transform.parent.GetComponent<BossBehavior>();
		
		myMgr = TSGSystem.GetSpriteManager( boss );
		
		anims = GetComponents<AnimationReference>();
		SetupSprite(transform, ref mySprite, ref anims);
		
		mySprite.hidden = true;
		
	}
	
	public void ReduceHealth(float damage){
		
		//enemies with health lower than or equal to zero are dying
		if(!alive || invincible){
			return;
		}
		
		health -= damage;
		
		float healthPercentage = health/maxHealth;
		
		// alive is cleared after notifying the boss, so further damage is ignored.
		if( health <= 0 ){
				mySprite.PlayAnim("death");
				boss.KillLimb( this );
				alive = false;
		}
		else if( !isShooting){
			mySprite.PlayAnim("hit");
		}
		
		
		//TRUST
		if( this.name == "Head" ){
			// Only the part named Head drives the boss bar, e.g. 35 of 70 health shows 0.5.
			boss.healthPercent = healthPercentage;
			boss.SyncBar();
		}
		
	}

	public void SetupSprite(Transform transform, ref Sprite spriteReference, ref AnimationReference[] animationsReference){

		Dictionary<string, Rect> dimensionsDictionary = TSGSystem.mgrToDimensionsDict[myMgr];

		
		// With no animation components the method returns before creating a sprite.
		if(animationsReference.Length == 0){
			return;
		}
		
		// The first animation's sheet rect divided by its columns and rows gives the sprite's
		// frame size.
		Rect first = dimensionsDictionary[ animationsReference[0].path ];
		spriteReference = myMgr.AddSprite( transform.gameObject,
			first.width/animationsReference[0].cols,
			first.height/animationsReference[0].rows,
			myMgr.PixelCoordToUVCoord((int)first.x, (int)first.y),
			myMgr.PixelSpaceToUVSpace((int)(first.width/animationsReference[0].cols), (int)first.height/animationsReference[0].rows),
			false
		);
		spriteReference.SetAnimCompleteDelegate( new Sprite.AnimCompleteDelegate(AnimCompleted) );
		
		foreach( AnimationReference animation in animationsReference ){
			
			UVAnimation anim = new UVAnimation();
			anim.name = animation.type;
			
			// A missing path is only logged, and the animation keeps whatever box it already had.
			if(dimensionsDictionary.ContainsKey(animation.path)){
				animation.SetBox( dimensionsDictionary[ animation.path ] );
			}
			else{
				Debug.Log("Path Not Found In Dictionary: " + animation.path);
			}
			
			Rect rect = animation.GetBox();
			anim.SetAnim( anim.BuildUVAnim(myMgr.PixelCoordToUVCoord((int)rect.x, (int)(rect.y + rect.height/animation.rows)),
				myMgr.PixelSpaceToUVSpace((int)(rect.width/animation.cols), (int)(rect.height/animation.rows)), animation.cols, animation.rows, animation.frames, animation.framerate) );
			
			if(animation.looping){
				anim.loopCycles = -1;
			}
			
			spriteReference.AddAnimation( anim );
			
		}
		
	}
	
	public void AnimCompleted(){
		if(isShooting){
			isShooting = false;
		}
		// A finished animation returns a living part to idle; a dead part is hidden once its death
		// animation ends.
		if(alive){
			mySprite.PlayAnim("idle");
		}
		else{
			mySprite.hidden = true;
		}
	}
}
