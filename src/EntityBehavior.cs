using UnityEngine;
/// <summary>
/// The Behavior class for all entity GameObjects. Provides a number of 
/// functions the all entity objects should need. Entity GameObjects should 
/// be associated with entity prefabs.
/// </summary>
public abstract class EntityBehavior : RecyclableBehavior 
{
	public float maxHealth = 3.0f;
	protected float health = 3.0f;
	protected bool invincible = false;
	public bool dying = false;
	protected Vector2 lookDir2D = new Vector2();
	protected Vector3 lookDir3D = new Vector3();
	
	protected SpriteManager spriteManager;
	protected AnimationReference[] anims;

	public float scaleRes;											// resizing entity objects to account for camera range
	public int difficulty;
	protected ShieldBehavior shield;
	
	
	public virtual void Awake()
	{
		difficulty			= TSGSystem.difficulty;										// Dereferences the TSGSystem
		scaleRes            = TSGSystem.heightScale;
		anims               = GetComponents<AnimationReference>();						// Gets all animation paths from AnimationReference's type, path, and box variables (NOT sprite)
		// Entities with no AnimationReference components stop here, so spriteManager and mySprite
		// stay null; later code that touches mySprite must check for null.
		if (anims.Length == 0) return;
        
		spriteManager       = TSGSystem.GetSpriteManager(this);							// Isolates the specific sprite at the anim path
		var spriteDict = TSGSystem.mgrToDimensionsDict[spriteManager];					// Isolates all of the specific individual animations in the sprite
        // The first AnimationReference decides the sprite's frame size: its box is divided by cols
        // and rows, e.g. a 256x64 box with 4 cols and 1 row gives 64x64 frames.
        Rect bounds = spriteDict[anims[0].path];										// Asserts correct animation at specified path.
		mySprite            = spriteManager.AddSprite(gameObject,
                                                bounds.width / anims[0].cols,
                                                bounds.height / anims[0].rows,
                                                spriteManager.PixelCoordToUVCoord((int)bounds.x, (int)bounds.y),
                                                // PixelSpaceToUVSpace(widthInPixels, heightInPixels)
												spriteManager.PixelSpaceToUVSpace((int)(bounds.width / anims[0].cols), 
                                                                                  (int)(bounds.height / anims[0].rows)),
                                                                                  false);	// GameObject entity is assigned to only the part of the sprite shown based on the number of columns and rows
		mySprite.SetAnimCompleteDelegate(AnimCompleted);										// Sprite (mySprite) subscribes to the UVAnimation delegate
		
		foreach (AnimationReference anim in anims)												// Auto initializes all animations found in AnimationReference onto the sprite
		{
            UVAnimation uvAnim  = new UVAnimation();											// Initializes new UV Animation
            uvAnim.name         = anim.type;													
            
			if (!spriteDict.ContainsKey(anim.path))											// Print debug for animation not found at specified path in AnimationReference
			{
				Debug.Log("Path Not Found In Dictionary: " + anim.path);
			}
			else
            {
            	// When the path is missing, the box already stored on the reference is used as it
            	// stands.
            	anim.SetBox(spriteDict[anim.path]);												// Updates the animation path
				
            }
			Rect uvbounds   = anim.GetBox();
            // BuildUVAnim(UVCoordinateOnSheet, UV Dimensions, cols, rows, frames, framerate)
			uvAnim.SetAnim(uvAnim.BuildUVAnim(
                spriteManager.PixelCoordToUVCoord((int)uvbounds.x, (int)(uvbounds.y + uvbounds.height / anim.rows)),
				spriteManager.PixelSpaceToUVSpace((int)(uvbounds.width/anim.cols), (int)(uvbounds.height / anim.rows)),
                anim.cols, anim.rows, anim.frames, anim.framerate));
			
            if (anim.looping)																	// Make sure certain animations, such as explosion, are on loop
			{
				// A loopCycles of -1 makes the animation repeat with no end.
				uvAnim.loopCycles = -1;
			}   
            mySprite.AddAnimation(uvAnim);														// Finally sets the specified UV animation onto the sprite
        }
	}
	
	public override void OnKilled()
	{
		if (mySprite != null)
		{
			mySprite.hidden         = true;
		}
		// Scale is reset to one on kill, and OnRevived sets it again from scaleRes.
		transform.localScale        = Vector3.one;
		base.OnKilled();
	}

	public override void OnRevived()
	{
		// Substring(0, 4) throws when the tag is shorter than four characters, so every revived
		// entity needs a tag of at least that length.
		if (tag.Substring(0, 4) != "boss")
		{
			transform.localScale = new Vector3(scaleRes, scaleRes, scaleRes);
		}
		else
		{
			// Boss scale follows screen width alone, e.g. a 1536-pixel-wide screen gives 2.0, and
			// this overwrites the scaleRes taken in Awake.
			scaleRes = Screen.width / (768.0f); // the size a boss sprite should be irrespective of camera size. Array heights only take this measurement into consideration. 
			transform.localScale = new Vector3(scaleRes, scaleRes, scaleRes);
		}

		if (mySprite != null)
		{
			mySprite.hidden     = false;
		}
		if (mySprite != null)
		{
			mySprite.PlayAnim("idle");
		}
		invincible              = false;
		health                  = maxHealth;
	}
	
	public virtual void StartDeath()
	{
		// This needs a sprite with a "death" animation and throws when mySprite is null.
		mySprite.PlayAnim("death");
		dying = true;
		// The entity moves to layer 8 while it dies, so collisions configured for that layer apply
		// to it.
		gameObject.layer = 8;
	}
	public bool IsDying()
	{
		return dying;
	}
	
	public SpriteManager GetSpriteManager()
	{
		return spriteManager;
	}

	/// <summary>
	/// Checks if the Entity is within bounds. Used for removing Entity from the array.
	/// </summary>
	/// <returns>True if Entity is out of bounds, false otherwise.</returns>
	public bool IsOffScreen()
	{
		Vector3 p = transform.position;
		if (mySprite != null)
		{
			// accounting for collider width
			float widthOver2 = mySprite.width / 2.0f;
			// Half the sprite size is added so the entity counts as off screen only after it has
			// fully left the view; z is used as the vertical axis.
			float heightOver2 = mySprite.height / 2.0f;

			// Kill projectiles going off screen
			if (p.z - heightOver2 > TSGSystem.GetTopCameraEdge()		// top 
			    || p.x + widthOver2 < TSGSystem.GetLeftCameraEdge()		// left
			    || p.x - widthOver2 > TSGSystem.GetRightCameraEdge()	// right
				|| p.z + heightOver2 < TSGSystem.GetBottomCameraEdge())	// bottom
			    return true;
		}
		else
		{
			// Kill projectiles going off screen
			if (p.z > TSGSystem.GetTopCameraEdge()		// top 
			    || p.x < TSGSystem.GetLeftCameraEdge()	// left
			    || p.x > TSGSystem.GetRightCameraEdge()	// right
				|| p.z < TSGSystem.GetBottomCameraEdge())	// bottom
			    return true;
		}
		return false;
	}
	
	public float GetHealth()
	{
		return health;
	}
	
	public virtual void ReduceHealth(float amount)
	{
		// Dead entities take no more damage, and health can go below zero from a single hit.
		if(!IsAlive())
			return;
		
		if(!invincible)
		{
			health -= amount;
		}
	}
	
	/// <summary>
	/// projectileTag is not used here; overrides can use it to tell damage sources apart.
	/// </summary>
	public virtual void ReduceHealth(float amount, string projectileTag)
	{
		if(!IsAlive())
			return;
		
		if(!invincible)
		{
			health -= amount;
		}
	}

	public virtual void SetTempInvincibility(float duration)
	{
		invincible = true;
		// A second call before the first timer fires does not restart it, so the earlier Invoke
		// can end invincibility sooner.
		Invoke("TurnOffInvincibility", duration);
	}
	
	public void TurnOffInvincibility()
	{
		invincible = false;
	}

	public virtual bool IsInvincible()
	{
		return invincible;
	}

	public virtual void AnimCompleted() {} // placeholder in the case that some enemies do not have specific anim for delegate to look for

	/// <summary>
	/// Sets the shield of a particular entityBehavior. 
	/// </summary>
	public virtual void SetShield(string shieldTag)
	{
		RecyclableBehavior shieldRecyclable = Recycler.RecyclePrefab(shieldTag);
		shield = shieldRecyclable.GetComponent<ShieldBehavior>();
		
		// The recycled object is kept even when it has no ShieldBehavior, and the field is left
		// null.
		if (this.shield == null)
			return;
		// attach the shield to the ship
		shield.Revive();
		Transform shieldTransform = shield.transform;
		// The position is copied before parenting, so localPosition is read in the entity's parent
		// space and the offset changes once reparented.
		shieldTransform.localPosition = transform.localPosition;
		shieldTransform.parent = transform;
	}
}
