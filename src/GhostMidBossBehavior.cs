/*
 * Drives a boss that slides sideways across the upper band of the screen. Each physics step it
 * steers toward the mirror of the player's x position, or straight at the player when cameo is
 * set, while its height stays fixed. Awake builds the movement rectangle from the camera edges.
 * FixedUpdate moves the boss, clamps it to that rectangle and feeds its current position into any
 * running firing sequence. OnShootAction reads pattern attributes from the action's XML element to
 * start that sequence. ReduceHealth and the action handlers do nothing while dying or winding
 * down.
 */
using UnityEngine;

public class GhostMidBossBehavior : BossBehavior {
	
	public float acceleration = 300f;
	public float maxSpeed = 400f;
	
	protected Vector3 velocity;
	
	//'pulseOut' determines whether he is expanding or decaying
	protected bool pulseOut;
	
	/// <summary>
	/// The rectangle's fields are used as plain limits rather than as a size: x is the left limit,
	/// width the right limit, y the upper z limit and height the lower z limit.
	/// </summary>
	protected Rect moveBounds;
	
	protected FiringSequence curSequence;
	/// <summary>
	/// True while curSequence still has shots to fire; it is cleared once UpdateSequence returns
	/// false.
	/// </summary>
	protected bool firingSequence;
	
	private Transform myTransform;
	
	/// <summary>
	/// Half the sprite width, used as a margin so the sprite stays inside the camera edges
	/// horizontally.
	/// </summary>
	private float myWidth;
	
	public override void Awake () {
		bossHPGUI.SyncName("DJ Phantasmix");
		myTransform = transform;
		
		base.Awake();
		
		myWidth = mySprite.width * 0.5f;
		
		// The z range runs from the top camera edge down by a third of worldHalfHeight.
		moveBounds = new Rect (TSGSystem.GetLeftCameraEdge() + myWidth, TSGSystem.GetTopCameraEdge(), 
			TSGSystem.GetRightCameraEdge() - myWidth, TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight / 3);
	}
	
	public override void FixedUpdate () {
		if (IsDying() || isWindingDown) {
			return;
		}
		
		// Get player position.
		Vector3 playerPosition = TSGSystem.player.transform.position;
		
		// Aims at the player's x reflected across the right limit: with width 900 and player x 300
		// the target x is 600. Subtracting the boss position turns the point into a direction.
		Vector3 targetPosition = new Vector3(moveBounds.width - playerPosition.x, playerPosition.y, playerPosition.z) - myTransform.position;
		
		if(cameo) {
			targetPosition = playerPosition - myTransform.position;
		}
		
		// lock height
		targetPosition.y = 0;
		
		// Velocity change.
		velocity+= targetPosition.normalized * acceleration * Time.fixedDeltaTime;
		
		// Limit speed.
		if(velocity.magnitude > maxSpeed){
			// Rescales an over-limit velocity to exactly maxSpeed and keeps its direction, so
			// (300,0,300), magnitude about 424, becomes about (283,0,283).
			Vector3 clampedVelocity = velocity;
			clampedVelocity.Normalize();
			clampedVelocity *= maxSpeed;
			velocity = clampedVelocity;
		}
		
		// Leaving skips bounds clamping and firing. The boss drifts right until it is 600 units
		// past the right limit, where death starts.
		if(leaving) {
			myTransform.Translate(new Vector3(500f, 0f, 150f) * Time.fixedDeltaTime);
			
			if(myTransform.position.x > moveBounds.width + 600f) {
				actionState = BossBehavior.DYING;
				StartDeath();
			}
			return;
		}
		
		// Only the MOVING and HURT states translate the boss, but velocity keeps building above in
		// other states, so the boss can start off fast when it resumes.
		if(actionState == BossBehavior.MOVING || actionState == BossBehavior.HURT) {
			myTransform.Translate(velocity * Time.fixedDeltaTime);
		}
		
		// prevent going off bounds
		
		var clampedPosition = myTransform.position;
		var clamped = false;
		
		if(clampedPosition.x > moveBounds.width) {
			clampedPosition.x = moveBounds.width;
			// Zeroing the blocked component stops velocity from building up against the edge.
			velocity.x = 0f;
			clamped = true;
		} else if (clampedPosition.x < moveBounds.x) {
			clampedPosition.x = moveBounds.x;
			velocity.x = 0f;
			clamped = true;
		}
		
		if(clampedPosition.z > moveBounds.y) {
			clampedPosition.z = moveBounds.y;
			velocity.z = 0f;
			clamped = true;
		} else if (clampedPosition.z < moveBounds.height) {
			clampedPosition.z = moveBounds.height;
			velocity.z = 0f;
			clamped = true;
		}
		
		// Position is written back only when a limit was hit.
		if(clamped) 
			myTransform.position = clampedPosition;
		
		if(firingSequence) {
			// The firing point is refreshed before each update so shots leave from where the boss
			// is now.
			curSequence.SetFiringPoint(myTransform.position);
			firingSequence = curSequence.UpdateSequence();
		}
	}
	
	public override void ReduceHealth(float amount) {
		if(IsDying() || cameo || isWindingDown) {
			return;
		}
		
		// Damage is multiplied by four when normal is set, so 5 becomes 20.
		if(normal) {
			amount *= 4f;
		}
		
		health -= amount;
		healthPercent = health / maxHealth;
		
		if(health <= 0) {
			// Music is stopped here only when no wind-down phase follows and normal is off.
			if (!windDownPhaseFollows && !normal) {
				musicBehavior.Stop();
			}
			
			actionState = BossBehavior.DYING;
			StartDeath();
		}
		
		// A lethal hit sets DYING first, so that hit does not switch to the hurt animation.
		if(actionState == BossBehavior.MOVING) {
			actionState = BossBehavior.HURT;
			mySprite.PlayAnim("hit");
		}
		
		if(!cameo) {
			SyncBar();
		}
	}
	
	public override void OnMoveAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		// Move actions only raise pulseOut; steering itself happens in FixedUpdate.
		pulseOut = true;
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		actionState = BossBehavior.SHOOTING;
		mySprite.PlayAnim("shoot");
		
		// Attributes read as empty fall back to the defaults below before conversion. A value that
		// does not parse makes the Convert or Parse call throw.
		string projectile = action.element.GetAttribute("projectile");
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
		
		if(projectile == string.Empty) {
			projectile = "bulletA";
		}
		if(bulletCount == string.Empty) {
			bulletCount = "1";
		}
		if(spreadAngle == string.Empty) {
			spreadAngle = "0";
		}
		if(clockwise == string.Empty) {
			clockwise = "true";
		}
		if(fireDelay == string.Empty) {
			fireDelay = "1";
		}
		if(fireAtPlayer == string.Empty) {
			fireAtPlayer = "false";
		}
		if(firingAngle == string.Empty) {
			firingAngle = "180";
		}
		if(numberOfWaves == string.Empty) {
			numberOfWaves = "1";
		}
		if(fireDelayPerBeat == string.Empty) {
			fireDelayPerBeat = "0";
		}
		if(cloneBulletAmount == string.Empty) {
			cloneBulletAmount = "1";
		}
		if(cloneBulletDisplacement == string.Empty) {
			cloneBulletDisplacement = "0";
		}
		if(pulseScale == string.Empty) {
			pulseScale = "1.0";
		}
		if(pulseLife == string.Empty) {
			pulseLife = "-1.0";
		}
		if(speedScale == string.Empty) {
			speedScale = "1";
		}
		
		// For example, 2 beats per second with fireDelayPerBeat 0.5 gives fireDelaySeconds 0.25. With
		// bulletCount 4, fireTime is 1. The fireDelay attribute itself is read but not passed on.
		float fireDelaySeconds = System.Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
		float fireTime = (int.Parse(bulletCount) * fireDelaySeconds);
		
		curSequence = new FiringSequence();
		
		// The sequence is built at the current position, and FixedUpdate then moves the firing
		// point with the boss each step.
		curSequence.Setup(projectile, System.Convert.ToInt32(bulletCount),  fireTime, FiringSequence.TARGETEDSTREAM, transform.position,
			System.Convert.ToSingle(spreadAngle), System.Convert.ToInt32(numberOfWaves), 0, System.Convert.ToSingle(pulseLife),
			System.Convert.ToSingle(pulseScale),1, 0, System.Convert.ToBoolean(clockwise), System.Convert.ToBoolean(fireAtPlayer), 
			System.Convert.ToSingle(firingAngle), fireDelaySeconds, System.Convert.ToInt32(cloneBulletAmount), 
			System.Convert.ToInt32(cloneBulletDisplacement), System.Convert.ToSingle(speedScale));
		
		firingSequence = true;
	}
	
	public override void OnSpawnAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		actionState = BossBehavior.SPAWNING;
		
		// Spawns one enemyC per spawn action.
		SpawnEnemies("enemyC", 1);
		
		mySprite.PlayAnim("spawn");
	}
}
