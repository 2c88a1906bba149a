using UnityEngine;

/// <summary>
/// Boss that drifts along the top band of the screen, mirroring the player's x position, and fires
/// a single pattern that follows its own position.
/// </summary>
public class GhostMidBossBehavior : BossBehavior {
	
	public float acceleration = 300f;
	public float maxSpeed = 400f;
	
	protected Vector3 velocity;
	
	//'pulseOut' determines whether he is expanding or decaying
	protected bool pulseOut;
	
	protected Rect moveBounds;
	
	protected FiringSequence curSequence;
	protected bool firingSequence;
	
	private Transform myTransform;
	
	private float myWidth;
	
	public override void Awake () {
		bossHPGUI.SyncName("DJ Phantasmix");
		myTransform = transform;
		
		base.Awake();
		
		myWidth = mySprite.width * 0.5f;
		
		// Rect is used as plain bounds, not as x/y/width/height: x and width hold the left and
		// right x limits, y and height hold the top and bottom z limits. The half sprite width
		// keeps the sprite fully on screen.
		moveBounds = new Rect (TSGSystem.GetLeftCameraEdge() + myWidth, TSGSystem.GetTopCameraEdge(), 
			TSGSystem.GetRightCameraEdge() - myWidth, TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight / 3);
	}
	
	public override void FixedUpdate () {
		if (IsDying() || isWindingDown) {
			return;
		}
		
		// Get player position.
		Vector3 playerPosition = TSGSystem.player.transform.position;
		
		// Aims at the player's x mirrored against the right limit, so the boss tends to sit across
		// from the player rather than above them.
		Vector3 targetPosition = new Vector3(moveBounds.width - playerPosition.x, playerPosition.y, playerPosition.z) - myTransform.position;
		
		// In a cameo the boss heads straight for the player instead of mirroring.
		if(cameo) {
			targetPosition = playerPosition - myTransform.position;
		}
		
		// lock height
		targetPosition.y = 0;
		
		// Velocity change.
		velocity+= targetPosition.normalized * acceleration * Time.fixedDeltaTime;
		
		// Limit speed.
		if(velocity.magnitude > maxSpeed){
			Vector3 clampedVelocity = velocity;
			clampedVelocity.Normalize();
			clampedVelocity *= maxSpeed;
			velocity = clampedVelocity;
		}
		
		// While leaving, the boss ignores velocity and bounds and slides right and up until it is
		// 600 units past the right limit. Only then does it enter death, so it dies off screen.
		if(leaving) {
			myTransform.Translate(new Vector3(500f, 0f, 150f) * Time.fixedDeltaTime);
			
			if(myTransform.position.x > moveBounds.width + 600f) {
				actionState = BossBehavior.DYING;
				StartDeath();
			}
			return;
		}
		
		// Velocity keeps building in other states but only moves the boss while moving or hurt.
		if(actionState == BossBehavior.MOVING || actionState == BossBehavior.HURT) {
			myTransform.Translate(velocity * Time.fixedDeltaTime);
		}
		
		// prevent going off bounds
		
		var clampedPosition = myTransform.position;
		var clamped = false;
		
		// Zeroing the velocity component on a hit edge stops speed from piling up against the
		// wall, which would otherwise delay turning back.
		if(clampedPosition.x > moveBounds.width) {
			clampedPosition.x = moveBounds.width;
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
		
		// Position is written only when clamped, so unclamped frames keep the Translate result
		// untouched.
		if(clamped) 
			myTransform.position = clampedPosition;
		
		// The sequence is re-anchored to the current position each step, so bullets leave from
		// where the boss is now. UpdateSequence returning false ends the pattern.
		if(firingSequence) {
			curSequence.SetFiringPoint(myTransform.position);
			firingSequence = curSequence.UpdateSequence();
		}
	}
	
	public override void ReduceHealth(float amount) {
		if(IsDying() || cameo || isWindingDown) {
			return;
		}
		
		// Damage is quadrupled when the normal flag is set.
		if(normal) {
			amount *= 4f;
		}
		
		health -= amount;
		healthPercent = health / maxHealth;
		
		if(health <= 0) {
			// The music is stopped only when no wind-down phase follows and the normal flag is not
			// set.
			if (!windDownPhaseFollows && !normal) {
				musicBehavior.Stop();
			}
			
			actionState = BossBehavior.DYING;
			StartDeath();
		}
		
		// Runs after the death check, so a killing hit leaves the state at dying and the hit
		// animation is skipped.
		if(actionState == BossBehavior.MOVING) {
			actionState = BossBehavior.HURT;
			mySprite.PlayAnim("hit");
		}
		
		// Cameo already returns at the top, so this check always passes here.
		if(!cameo) {
			SyncBar();
		}
	}
	
	public override void OnMoveAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		// Move actions only set this flag; position is driven entirely by FixedUpdate.
		pulseOut = true;
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		actionState = BossBehavior.SHOOTING;
		mySprite.PlayAnim("shoot");
		
		// GetAttribute returns an empty string for a missing attribute, and the defaults below
		// fill in each empty one before parsing. A non-numeric value still throws from Convert.
		string pr = action.element.GetAttribute("projectile");
		string bc = action.element.GetAttribute("bulletCount");
		string sa = action.element.GetAttribute("spreadAngle");
		string ic = action.element.GetAttribute("clockwise");
		string fd = action.element.GetAttribute("fireDelay");
		string fp = action.element.GetAttribute("fireAtPlayer");
		string iac = action.element.GetAttribute("firingAngle");
		string now = action.element.GetAttribute("numberOfWaves");
		string fdpb = action.element.GetAttribute("fireDelayPerBeat");
		string cba = action.element.GetAttribute("cloneBulletAmount");
		string cbd = action.element.GetAttribute("cloneBulletDisplacement");
		string ps = action.element.GetAttribute("pulseScale");
		string pl = action.element.GetAttribute("pulseLife");
		string ss = action.element.GetAttribute("speedScale");
		
		if(pr == string.Empty) {
			pr = "bulletA";
		}
		if(bc == string.Empty) {
			bc = "1";
		}
		if(sa == string.Empty) {
			sa = "0";
		}
		if(ic == string.Empty) {
			ic = "true";
		}
		if(fd == string.Empty) {
			fd = "1";
		}
		if(fp == string.Empty) {
			fp = "false";
		}
		if(iac == string.Empty) {
			iac = "180";
		}
		if(now == string.Empty) {
			now = "1";
		}
		if(fdpb == string.Empty) {
			fdpb = "0";
		}
		if(cba == string.Empty) {
			cba = "1";
		}
		if(cbd == string.Empty) {
			cbd = "0";
		}
		if(ps == string.Empty) {
			ps = "1.0";
		}
		if(pl == string.Empty) {
			pl = "-1.0";
		}
		if(ss == string.Empty) {
			ss = "1";
		}
		
		// For example, 2 beats per second with fireDelayPerBeat 0.5 gives delayPerBeat 0.25. With
		// bulletCount 4, fireDelay is 1. The fireDelay attribute itself is read but not passed on.
		float delayPerBeat = System.Convert.ToSingle(fdpb) / SongManager.GetBeatsPerSecond();
		float fireDelay = (int.Parse(bc) * delayPerBeat);
		
		curSequence = new FiringSequence();
		
		curSequence.Setup(pr, System.Convert.ToInt32(bc),  fireDelay, FiringSequence.TARGETEDSTREAM, transform.position,
			System.Convert.ToSingle(sa), System.Convert.ToInt32(now), 0, System.Convert.ToSingle(pl),
			System.Convert.ToSingle(ps),1, 0, System.Convert.ToBoolean(ic), System.Convert.ToBoolean(fp), 
			System.Convert.ToSingle(iac), delayPerBeat, System.Convert.ToInt32(cba), 
			System.Convert.ToInt32(cbd), System.Convert.ToSingle(ss));
		
		firingSequence = true;
	}
	
	public override void OnSpawnAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		
		actionState = BossBehavior.SPAWNING;
		
		SpawnEnemies("enemyC", 1);
		
		mySprite.PlayAnim("spawn");
	}
}
