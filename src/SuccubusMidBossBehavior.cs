/*
 * Drives a mid-boss that steers with capped acceleration toward a target whose x flips between two
 * side positions on each move action and whose z follows the player's. It is clamped into a band
 * near the top of the screen. Shoot actions build a firing sequence from the action's attributes,
 * and falling below 75, 50 and 25 percent health starts a fixed burst. FixedUpdate advances
 * whichever sequence is active from the boss's current position until it reports done. While
 * leaving, the boss drifts right and dies once it is well past the bounds.
 */
using UnityEngine;

public class SuccubusMidBossBehavior : BossBehavior
{
	/// <summary>
	/// Speed gained per second toward the target, capped at maxSpeed.
	/// </summary>
	public float acceleration = 300;
	public float maxSpeed = 400;

	protected Vector3 velocity;
	protected bool pulseOut = false;
	/// <summary>
	/// Used as four edges rather than a size: x is the left x limit, y the top z limit, width the
	/// right x limit and height the lower z limit (top minus a third of half height).
	/// </summary>
	protected Rect moveBounds;
	protected FiringSequence curSequence;
	protected bool firingSequence = false;

	private Transform myTransform;
	private float myWidth;
	
	/// <summary>
	/// Health fraction whose crossing triggers the next burst, lowered by 0.25 each time.
	/// </summary>
	private float nextBurstThreshold = 0.75f;

	public override void Awake() {
        bossHPGUI.SyncName("Lillibacker");
		myTransform = transform;
		base.Awake();
		
		myWidth = mySprite.width * 0.5f;
		moveBounds = new Rect(
			TSGSystem.GetLeftCameraEdge()+myWidth, TSGSystem.GetTopCameraEdge(),
			TSGSystem.GetRightCameraEdge()-myWidth, TSGSystem.GetTopCameraEdge()-TSGSystem.worldHalfHeight/3
		);
		
		// Starts at the horizontal centre; the z part is overwritten every step.
		targetPosition = new Vector3(TSGSystem.worldHalfWidth, 0, 0);
	}
	
	public override void FixedUpdate () {
		if(IsDying() || isWindingDown) return;
			
		// Calculate Position and Velocity
		Vector3 pPos = TSGSystem.player.transform.position;
		// Tracking the player's z pulls the boss level with the player, but the bounds check keeps
		// it within the top band.
		targetPosition.z = pPos.z;
		Vector3 dirVec = targetPosition - transform.position;
		
		// Velocity is never damped, only capped, so the boss swings past the target and back. With
		// dt 0.02 each step adds 6 units/s, reaching the 400 cap after about 67 steps in one
		// direction.
		velocity += dirVec.normalized * acceleration * Time.fixedDeltaTime;
		if( velocity.magnitude > maxSpeed ) {
			Vector3 tmp = velocity;
			tmp.Normalize();
			tmp *= maxSpeed;
			velocity = tmp;
		}
		
		transform.Translate(velocity * Time.fixedDeltaTime);
		
		// Check Bounds
		if(leaving) {
			// A fixed drift right and upward is added on top of velocity, and the return skips
			// clamping so the boss can leave the bounds; it dies 600 units past the right limit.
			myTransform.Translate(new Vector3(500,0,150) * Time.fixedDeltaTime);
			if(myTransform.position.x > moveBounds.width + 600) {
				actionState = DYING;
				StartDeath();
			}
			return;
		}
		
		Vector3 pos = myTransform.position;
		bool correction = false;
		
		// Zeroing the clamped velocity component stops the boss from pressing against the edge and
		// building speed there.
		if( pos.x > moveBounds.width ) {
			pos.x = moveBounds.width;
			velocity.x = 0;
			correction = true;
		} else if( pos.x < moveBounds.x ) {
			pos.x = moveBounds.x;
			velocity.x = 0;
			correction = true;
		}
		
		if( pos.z > moveBounds.y ) {
			pos.z = moveBounds.y;
			velocity.z = 0;
			correction = true;
		} else if( pos.z < moveBounds.height ) {
			pos.z = moveBounds.height;
			velocity.z = 0;
			correction = true;
		}
		
		if(correction) myTransform.position = pos;
		
		// Updated after clamping so shots come from the final position; UpdateSequence returning
		// false ends the sequence.
		if(firingSequence) {
			curSequence.SetFiringPoint(myTransform.position);
			firingSequence = curSequence.UpdateSequence();
		}
	}
	
	public override void ReduceHealth(float amount) {
		if(IsDying() || cameo || isWindingDown) return;
		
		// With normal set, each hit counts four times.
		health -= normal ? amount * 4 : amount;
		healthPercent = health / maxHealth;
		// Example: maxHealth 100, health 74 gives 0.74 < 0.75, so a burst fires and the threshold
		// becomes 0.5. A large hit crossing two thresholds still fires only once per call, and
		// health must stay above zero, so the 0 threshold can never fire.
		if(healthPercent < nextBurstThreshold && health > 0) {
			nextBurstThreshold -= 0.25f;
			actionState = SHOOTING;
			mySprite.PlayAnim("shoot");
			
			curSequence = new FiringSequence();
			// A burst replaces any sequence already running.
			curSequence.Setup("bulletL", 3, 2, FiringSequence.TARGETEDSTREAM, transform.position, 0f,
					1, 0, -1, 2, 1, 0, true, false, 0, 1.0f, 1, 0, 1.0f );
			firingSequence = true;
		}
		if(health <= 0) {
			// Music stops on death unless a wind-down phase follows or normal is set.
			if(!windDownPhaseFollows && !normal) {
				musicBehavior.Stop();
			}
			actionState = DYING;
			StartDeath();
		}
		// Only a moving boss switches to the hit animation; a burst has already set SHOOTING, so
		// it keeps the shoot animation.
		if(actionState == MOVING) {
			actionState = HURT;
			mySprite.PlayAnim("hit");
		}
		if(!cameo) SyncBar();
	}

	public override void OnMoveAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) return;
		
		// Alternates between two x positions a third of the way in from each side, e.g. with
		// worldHalfWidth 480: 320 and the right edge minus 320.
		if( targetPosition.x < TSGSystem.worldHalfWidth ) {
			targetPosition = new Vector3(
					TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth/1.5f, 
					targetPosition.y, targetPosition.z );
		} else {
			targetPosition = new Vector3( 
					TSGSystem.worldHalfWidth/1.5f, 
					targetPosition.y, targetPosition.z );
		}
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		// Ignored while a sequence runs, so neither a burst nor a scripted volley is cut short.
		if(!IsAlive() || IsDying() || IsOffScreen() || firingSequence || isWindingDown) return;
		actionState = SHOOTING;
		mySprite.PlayAnim("shoot");
		
		string projectileType = action.element.GetAttribute("projectile");
		string bulletCount = action.element.GetAttribute("bulletCount");
		string spreadAngle = action.element.GetAttribute("spreadAngle");
		string clockwise = action.element.GetAttribute("clockwise");
		string fireDelay = action.element.GetAttribute("fireDelay");
		string fireAtPlayer = action.element.GetAttribute("fireAtPlayer");
		string firingAngle = action.element.GetAttribute("firingAngle");
		string numberOfWaves = action.element.GetAttribute("numberOfWaves");
		string fireDelayPerBeat = action.element.GetAttribute("fireDelayPerBeat");
		string cloneBulletAmount = action.element.GetAttribute("cloneBulletAmount");
		string cloneBulletDisplacement = action.element.GetAttribute("cloneBulletDisplacement");
		string pulseScale = action.element.GetAttribute("pulseScale");
		string pulseLife = action.element.GetAttribute("pulseLife");
		string speedScale = action.element.GetAttribute("speedScale");

		// Empty attributes become defaults before parsing, so only present but malformed values
		// reach the Convert calls.
		if( projectileType == string.Empty ) projectileType = "bulletA";
		if( bulletCount == string.Empty ) bulletCount = "1";
		if( spreadAngle == string.Empty ) spreadAngle = "0";
		if( clockwise == string.Empty ) clockwise = "true";
		if( fireDelay == string.Empty ) fireDelay = "1";
		if( fireAtPlayer == string.Empty ) fireAtPlayer = "false";
		if( firingAngle == string.Empty ) firingAngle = "180";
		if( numberOfWaves == string.Empty ) numberOfWaves = "1";
		if( fireDelayPerBeat == string.Empty ) fireDelayPerBeat = "0";
		if( cloneBulletAmount == string.Empty ) cloneBulletAmount = "1";
		if (cloneBulletDisplacement == string.Empty) cloneBulletDisplacement = "0";
		if (pulseScale == string.Empty) pulseScale = "1.0";
		if (pulseLife == string.Empty) pulseLife = "-1.0";
		if (speedScale == string.Empty) speedScale = "1";
		
		// Every attribute falls back to a default when it is absent. The delay uses beats per
		// second, so for example 2 beats per second with fireDelayPerBeat 0.5 gives 0.25, and 3
		// bullets then give a total delay of 0.75.
		float fireDelaySeconds = System.Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
		float delay = int.Parse(bulletCount) * fireDelaySeconds;
		
		curSequence = new FiringSequence();
		// The origin passed here is only the start; FixedUpdate moves the firing point with the
		// boss each step.
		curSequence.Setup( projectileType, System.Convert.ToInt32(bulletCount), delay, FiringSequence.TARGETEDSTREAM, transform.position, 
				System.Convert.ToSingle(spreadAngle), System.Convert.ToInt32(numberOfWaves), 0, System.Convert.ToSingle(pulseLife), System.Convert.ToSingle(pulseScale),
				1, 0, System.Convert.ToBoolean(clockwise),System.Convert.ToBoolean(fireAtPlayer),
				System.Convert.ToSingle(firingAngle), fireDelaySeconds,
				System.Convert.ToInt32(cloneBulletAmount), System.Convert.ToInt32(cloneBulletDisplacement), System.Convert.ToSingle(speedScale) );

		firingSequence = true;
	}
	
	public override void OnSpawnAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) return;
		
		actionState = SPAWNING;
		// Each spawn action adds one enemyE_2.
		SpawnEnemies("enemyE_2", 1);
		mySprite.PlayAnim("spawn");
	}
	
}
