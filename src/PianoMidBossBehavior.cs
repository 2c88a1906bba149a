/*
 * Controls a single-sprite mid boss that slides within a band at the top of the screen. It steers
 * toward the player's x reflected against the band's right limit, unless a move action has locked
 * it into a fixed sideways rush. Move actions toggle that lock. Shoot actions start a
 * FiringSequence that FixedUpdate keeps at the boss's position. Spawn actions release one enemyB.
 * ReduceHealth multiplies damage when normal is set and starts death at zero health. While
 * leaving, the boss drifts off to the left and dies once it is far enough out.
 */
using UnityEngine;
using System;

public class PianoMidBossBehavior : BossBehavior
{
	public float acceleration = 300;
	public float maxSpeed = 400;
	protected Vector3 velocity;
	/// <summary>
	/// The Rect fields are used as bounds, not as a size: x is the minimum x, width the maximum x,
	/// y the maximum z and height the minimum z.
	/// </summary>
	protected Rect moveBounds;
	protected float hitAnimPercentNeeded = 0.75f;
	protected FiringSequence curSequence;
	protected bool firingSequence;	
	
	/// <summary>
	/// While locked, steering ignores the player's x and pushes toward the side chosen by rightDir.
	/// </summary>
	private bool locked = false;
	private bool rightDir;
	private float accelerationMultiplier = 1;
	
	private Transform myTransform;
	private float myWidth;
	
	public override void Awake()
	{
		bossHPGUI.SyncName("Jiang Shikovsky");
		myTransform = transform;
		base.Awake();
		myWidth = mySprite.width * 0.5f;
		moveBounds = new Rect(TSGSystem.GetLeftCameraEdge() + myWidth,
		TSGSystem.GetTopCameraEdge(),
		TSGSystem.GetRightCameraEdge() - myWidth,
		TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight/3f);
	}
	
	public override void FixedUpdate()
	{
		if(IsDying() || isWindingDown)
			return;
		
		Vector3 playerPos = TSGSystem.player.transform.position;
		
		// The target x is moveBounds.width minus the player's x, for example 300 - 100 = 200, so
		// the boss moves the opposite way to the player.
		Vector3 moveDir = new Vector3(moveBounds.width - playerPos.x, playerPos.y, playerPos.z) - myTransform.position;
		moveDir.y = myTransform.position.y;
		
		// Locked mode replaces the x steering with a fixed 400 in one direction and keeps the z
		// term, so the boss rushes to one side.
		if(locked)
		{
			// System is locked.
			if(rightDir)
				moveDir.x = 400f;
			else
				moveDir.x = -400f;
		}
		
		// accelerationMultiplier is 2 while locked, and OnMoveAction raises maxSpeed to 600 at the
		// same time.
		velocity += moveDir.normalized * acceleration * Time.fixedDeltaTime * accelerationMultiplier;
		
		if(velocity.magnitude > maxSpeed)
		{
			Vector3 temp = velocity;
			temp.Normalize();
			temp *= maxSpeed;
			velocity = temp;
		}
		
		// Dies when its out of bounds.
		if(leaving)
		{
			myTransform.Translate(new Vector3(-500f, 0, 150f) * Time.fixedDeltaTime);
			// Leaving movement ignores velocity and bounds; death starts once x is more than 600
			// past the left bound.
			if(myTransform.position.x < moveBounds.x - 600f)
			{
				actionState = BossBehavior.DYING;
				StartDeath();
			}
			return;
		}
		
		myTransform.Translate(velocity * Time.fixedDeltaTime);
		Vector3 myPos = myTransform.position;
		
		bool clamped = false;
		// Clamping zeroes the velocity on that axis so the boss stops pressing into the edge. The
		// position is written back only when a clamp happened.
		if(myPos.x > moveBounds.width)
		{
			myPos.x = moveBounds.width;
			velocity.x = 0;
			clamped = true;
		}
		else if(myPos.x < moveBounds.x)
		{
			myPos.x = moveBounds.x;
			velocity.x = 0;
			clamped = true;
		}
		if(myPos.z > moveBounds.y)
		{
			myPos.z = moveBounds.y;
			velocity.z = 0;
			clamped = true;
		}
		else if(myPos.z < moveBounds.height)
		{
			myPos.z = moveBounds.height;
			velocity.z = 0;
			clamped = true;
		}
		
		if(clamped)
		{
			myTransform.position = myPos;
		}
		
		if(firingSequence)
		{
			// The firing point follows the boss on each step until UpdateSequence returns false.
			curSequence.SetFiringPoint(myTransform.position);
			firingSequence = curSequence.UpdateSequence();
		}	
	}
	
	// The boss has flinch/destructive behavior based on the current branch state.
	public override void ReduceHealth(float amount)
	{
		if(IsDying() || cameo || isWindingDown)
			return;

		// With normal set, damage is multiplied by four, so 2.5 becomes 10.
		if(normal)
			amount *= 4f;
		
		health = health - amount;
		healthPercent = health / maxHealth;
		
		if(health <= 0)
		{	
			// The music stops only when no wind-down phase follows and normal is off.
			if(!windDownPhaseFollows && !normal)
				musicBehavior.Stop();
			
			actionState = BossBehavior.DYING;
			StartDeath();
		}
		
		// A hit while MOVING switches to HURT with the hit animation. A killing hit has already
		// set DYING, so it skips this step.
		if(actionState == BossBehavior.MOVING)
		{
			actionState = BossBehavior.HURT;
			mySprite.PlayAnim("hit");
		}
		
		// SyncBar runs after every accepted hit, including the killing one.
		SyncBar();
	}
	
	public override void OnMoveAction(ActionBlueprint action)
	{
		if(!IsAlive() || IsDying() || isWindingDown)
			return;
		
		// Each move action flips the lock. Unlocking restores speed 400 and normal acceleration;
		// locking sets speed 600 and doubles the acceleration.
		if(locked)
		{
			maxSpeed = 400f;
			accelerationMultiplier = 1;
			locked = false;
		}
		else
		{
			maxSpeed = 600f;
			accelerationMultiplier = 2;
			// Range(0, 5) returns 0 to 4, so the values 0, 1 and 2 choose left, three chances in
			// five.
			if(UnityEngine.Random.Range(0, 5) <= 2)
			{
				rightDir = false;
			}
			else
			{
				rightDir = true;
			}
			locked = true;
		}
	}

	public override void OnShootAction(ActionBlueprint action)
	{
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown)
			return;
		
		actionState = BossBehavior.SHOOTING;	
		mySprite.PlayAnim("shoot");
			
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
		
		if(projectile == string.Empty)
			projectile = "bulletA";
		if(bulletCount == string.Empty)
			bulletCount = "1";
		if(spreadAngle == string.Empty)
			spreadAngle = "0";
		if(clockwise == string.Empty)
			clockwise = "true";
		if(fireDelay == string.Empty)
			fireDelay = "1";
		if(fireAtPlayer == string.Empty)
			fireAtPlayer = "false";
		if(firingAngle == string.Empty)
			firingAngle = "180";
		if(numberOfWaves == string.Empty)
			numberOfWaves = "1";
		if(fireDelayPerBeat == string.Empty)
			fireDelayPerBeat = "0";
		if(cloneBulletAmount == string.Empty)
			cloneBulletAmount = "1";
		if(cloneBulletDisplacement == string.Empty)
			cloneBulletDisplacement = "0";
		if(pulseScale == string.Empty)
			pulseScale = "1.0";
		if(pulseLife == string.Empty)
			pulseLife = "-1.0";	
		if(speedScale == string.Empty)
			speedScale = "1";

		// Timing works as in JackFrostBossBehavior: fireDelayPerBeat divided by beats per second,
		// then multiplied by bulletCount for the total fire time.
		float fireDelaySeconds = Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
		float fireTime = int.Parse(bulletCount) * fireDelaySeconds;
		
		curSequence = new FiringSequence();
		curSequence.Setup(projectile, Convert.ToInt32(bulletCount), fireTime, 
		FiringSequence.TARGETEDSTREAM, transform.position, Convert.ToSingle(spreadAngle), 
		Convert.ToInt32(numberOfWaves), 0, Convert.ToSingle(pulseLife), Convert.ToSingle(pulseScale), 
		1, 0, Convert.ToBoolean(clockwise), Convert.ToBoolean(fireAtPlayer), Convert.ToSingle(firingAngle), fireDelaySeconds, Convert.ToInt32(cloneBulletAmount),
		Convert.ToInt32(cloneBulletDisplacement), Convert.ToSingle(speedScale));

		firingSequence = true;
	}
	
	public override void OnSpawnAction(ActionBlueprint action)
	{
		if(!IsAlive() || IsDying() || IsOffScreen() || isWindingDown)
			return;
		
		actionState = BossBehavior.SPAWNING;
		SpawnEnemies("enemyB", 1);
		mySprite.PlayAnim("spawn");
	}
}
