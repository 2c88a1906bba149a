/*
 * Controls a boss built from five child limbs found by name. It steers with capped acceleration
 * toward a target: first an entrance point near the top, then one of two side positions that
 * alternate on plain move actions. A move action with a pattern attribute teleports it to a random
 * spot away from the player, and the next plain move brings it back to the entrance point. Shoot
 * actions choose a living limb's firing points, and FixedUpdate cycles the sequence through them
 * one point per shot. Killing the head starts death: the other limbs are hidden and disabled, and
 * deathTimer counts down to Kill.
 */
using UnityEngine;

public class VampOrganBossBehavior : BossBehavior
{
	public float acceleration = 300;
	public float maxSpeed = 400;
	
	protected FiringSequence curSequence;
	protected GameObject[] sequencePoints;
	protected bool firingSequence = false;
	
	/// <summary>
	/// Filled in Awake from the child names "Head", "Left Pipe" and so on; Start and later methods
	/// use them without null checks, so each named child must exist.
	/// </summary>
	protected BossLimbBehavior head;
	protected BossLimbBehavior leftPipe;
	protected BossLimbBehavior leftHand;
    protected BossLimbBehavior rightPipe;
	protected BossLimbBehavior rightHand;
	
	protected Vector3 velocity;
	/// <summary>
	/// Time of the next expected shot; once Time.time passes it, the firing point advances.
	/// </summary>
	protected float lastFireTime;
	protected int firePointCounter = 0;
	
	/// <summary>
	/// Seconds between the start of death and Kill; reset to 5 on revive.
	/// </summary>
	protected float deathTimer = 5;
	protected float explosionTime ;
	protected float explosionSplit = 0.3f;
	
	private bool teleporting = false;
	private GameObject playerObject;


	public override void Awake () {
		AwakeDisableHpBar();
		
		bossHPGUI.SyncName("Dr. Draugan");
		
		lastMovePosition = transform.position;
		musicBehavior = GetComponent<MusicBehavior>();
		
		// Without a behavior entry for this tag, Awake returns early and leaves spriteManager and
		// the limbs unset.
		if(!SongManager.GetCurrentSong().enemyBehaviorMap.ContainsKey(tag)) {
			Debug.Log ("WARNING: the Boss enemy '" + tag + "' has no XML-defined behavior.");
			return;
		}
		musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[tag]);
		
		spriteManager = TSGSystem.GetSpriteManager(this);
		// Enumerating a Transform visits its direct children only.
		foreach( Transform limb in transform ) {
			if( limb.name == "Head" ) {
				head = limb.GetComponent<BossLimbBehavior>();
			} else if( limb.name == "Right Hand" ) {
				rightHand = limb.GetComponent<BossLimbBehavior>();
			} else if( limb.name == "Left Hand" ) {
				leftHand = limb.GetComponent<BossLimbBehavior>();
			} else if( limb.name == "Right Pipe" ) {
				rightPipe = limb.GetComponent<BossLimbBehavior>();
			} else if( limb.name == "Left Pipe" ) {
				leftPipe = limb.GetComponent<BossLimbBehavior>();
			}
		}
	}
	
	public void Start() {
		// Pipes request layer group 2, the head 1 and the hands 0; SortDrawingOrder then applies
		// the new layers.
		leftPipe.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
		rightPipe.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2)); 
		
		 head.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(1));
		rightHand.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		 leftHand.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		
		spriteManager.SortDrawingOrder();
		
		// Found by the "player" tag and used only by Teleport's distance check.
		playerObject =  GameObject.FindGameObjectWithTag("player");
	}
	
	public override void FixedUpdate () {
		if(IsDying()) {
			// Inside FixedUpdate, Unity's Time.deltaTime equals the fixed step, so this counts
			// down real seconds; returning here freezes movement while dying.
			deathTimer -= Time.deltaTime;
			if(deathTimer <= 0) Kill();
			return;
		}
		// Entrance ends within 30 units of the target, which allows shooting, spawning and side
		// switching.
		if( actionState == ENTRANCE && 
				Vector3.Distance(transform.position, targetPosition) < 30)
			actionState = MOVING;
			
		// Calculate Position and Velocity
		Vector3 dirVec = targetPosition - transform.position;
		
		velocity += dirVec.normalized * acceleration * Time.fixedDeltaTime;
		if( velocity.magnitude > maxSpeed ) {
			Vector3 tmp = velocity;
			tmp.Normalize();
			tmp *= maxSpeed;
			velocity = tmp;
		}
		
		// While teleporting, velocity keeps building but is not applied; the position is set
		// directly instead.
		if( !teleporting ) {
			transform.Translate(velocity * Time.fixedDeltaTime);
		}
			
		// With 3 points, shots leave from points 0, 1, 2, 0 and so on, advancing one index each
		// time the expected fire time passes.
		if(firingSequence) {
			curSequence.SetFiringPoint(sequencePoints[firePointCounter].transform.position);
			firingSequence = curSequence.UpdateSequence();
			
			if(Time.time>lastFireTime) {
				lastFireTime = curSequence.GetNextFireTime();
				++firePointCounter;
				if(firePointCounter>=sequencePoints.Length) {
					firePointCounter = 0;
				}
			}
		}
	}

	public override void OnRevived() {
		base.OnRevived();
		// Revive restores the entrance: the target is the centre x, 200 × heightScale below the
		// top edge, and every limb becomes visible, alive and idle.
		deathTimer = 5;
		
		lastMovePosition = transform.position;
		
		targetPosition = new Vector3(
			TSGSystem.worldHalfWidth, 0, 
			TSGSystem.GetTopCameraEdge() - 200 * TSGSystem.heightScale
		);
		actionState = ENTRANCE;
		
		leftPipe.mySprite.PlayAnim("idle");
		rightPipe.mySprite.PlayAnim("idle");
		head.mySprite.PlayAnim("idle");
		rightHand.mySprite.PlayAnim("idle");
		leftHand.mySprite.PlayAnim("idle");
		
		leftPipe.mySprite.hidden = false;
		rightPipe.mySprite.hidden = false;
		head.mySprite.hidden = false;
		rightHand.mySprite.hidden = false;
		leftHand.mySprite.hidden = false;
		
		leftPipe.alive = true;
		rightPipe.alive = true;
		head.alive = true;
		rightHand.alive = true;
		leftHand.alive = true;
	}

	/// <summary>
	/// The head stays visible so its death animation from KillLimb can play; the other four limbs
	/// are hidden, all five are marked dead, and spawned enemies are sent away.
	/// </summary>
	public override void StartDeath() {
		dying = true;
		
        explosionTime = deathTimer - explosionSplit;
		finishMeasure = SongManager.GetCurMeasure();

		head.alive = false;
		
		leftPipe.mySprite.hidden = true;
		leftPipe.alive = false;
		
		leftHand.mySprite.hidden = true;
		leftHand.alive = false;
		
		rightPipe.mySprite.hidden = true;
		rightPipe.alive = false;
		
		rightHand.mySprite.hidden = true;
		rightHand.alive = false;
		
		SpawnedEnemiesLeave();
	}
	
	public override void OnMoveAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen()) return;
		
		// A non-empty pattern means teleport; an empty one means a plain side switch.
		string pattern = action.element.GetAttribute("pattern");
		if(pattern == string.Empty) {
			// Skipped during entrance so the entrance target is kept until it is reached.
			if(actionState != ENTRANCE) {
				if( targetPosition.x < TSGSystem.worldHalfWidth ) {
					targetPosition = new Vector3(
						TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth/1.5f, 
						targetPosition.y, targetPosition.z
					);
				} else {
					targetPosition = new Vector3( 
						TSGSystem.worldHalfWidth/1.5f, 
						targetPosition.y, targetPosition.z
					);
				}
			}
			// The plain move after a teleport returns the boss at once to the entrance point,
			// plays effects at both ends and turns bossPush back on.
			if(teleporting) {
				SpawnTeleport(gameObject.transform.position);
				targetPosition = new Vector3(
                    TSGSystem.worldHalfWidth, 0,
                    TSGSystem.GetTopCameraEdge() - 200 * TSGSystem.heightScale
            );
				
				SpawnTeleportBack(targetPosition);
				gameObject.transform.position = targetPosition;
				teleporting = false;
				
				bossPush.isOn = true;
			}
		} else {
			bossPush.isOn = false;
			SpawnTeleport(gameObject.transform.position);
			// Teleport runs 0.1 s later so the departure effect appears first; the flag stops
			// translation in the meantime.
			Invoke("Teleport", 0.1f);
			teleporting = true;
		}
	}
	
	/// <summary>
	/// Picks a uniformly random point within the camera edges, keeps the current y, and redraws
	/// until it is at least 190 units from the player.
	/// </summary>
	private void Teleport() {
		Vector3 teleportPosition = new Vector3(
			(TSGSystem.GetRightCameraEdge() - TSGSystem.GetLeftCameraEdge()) * Random.value + TSGSystem.GetLeftCameraEdge(),
			gameObject.transform.position.y, 
			(TSGSystem.GetTopCameraEdge() - TSGSystem.GetBottomCameraEdge()) * Random.value + TSGSystem.GetBottomCameraEdge()
		);
		while( Vector3.Distance(teleportPosition, playerObject.transform.position) < 190 ) {
			teleportPosition = new Vector3(
				(TSGSystem.GetRightCameraEdge() - TSGSystem.GetLeftCameraEdge()) * Random.value + TSGSystem.GetLeftCameraEdge(),
				gameObject.transform.position.y, 
				(TSGSystem.GetTopCameraEdge() - TSGSystem.GetBottomCameraEdge()) * Random.value + TSGSystem.GetBottomCameraEdge()
			);
		}
		gameObject.transform.position = teleportPosition;
		SpawnTeleportBack(gameObject.transform.position);
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		// A hurt boss does not shoot.
		if(!IsAlive() || IsDying() || IsOffScreen() || actionState == HURT) return;
		
		if(actionState != ENTRANCE) {
			actionState = SHOOTING;
			
			curSequence = new FiringSequence();
			// The requested limb fires, or its same-side partner if it is dead; if both are dead,
			// nothing fires. "lPipe", any other unlisted value and a null attribute all take the
			// left-pipe path.
			string limbToFireString = action.element.GetAttribute("limbToFire");
			if(limbToFireString!= null){
				switch(limbToFireString){
				case "lPipe":
				default:
					if(!leftPipe.alive){
						if(!leftHand.alive){
							return;
						}else{
							sequencePoints = leftHand.firingPoints;
							leftHand.mySprite.PlayAnim("shoot");
						}
					}else{
						sequencePoints = leftPipe.firingPoints;
						leftPipe.mySprite.PlayAnim("shoot");
					}
					// Resetting the counter makes every new sequence start at the first firing
					// point.
					firePointCounter = 0;
					break;
				case "rPipe":
					if(!rightPipe.alive){
						if(!rightHand.alive){
							return;
						}else{
							sequencePoints = rightHand.firingPoints;
							rightHand.mySprite.PlayAnim("shoot");
						}
					}else{
						sequencePoints = rightPipe.firingPoints;
						rightPipe.mySprite.PlayAnim("shoot");
					}
					firePointCounter = 0;
					break;
				case "lHand":
					if(!leftHand.alive){
						if(!leftPipe.alive){
							return;
						}else{
							sequencePoints = leftPipe.firingPoints;
							leftPipe.mySprite.PlayAnim("shoot");
						}
					}else{
						sequencePoints = leftHand.firingPoints;
						leftHand.mySprite.PlayAnim("shoot");
					}
					firePointCounter = 0;
					break;
				case "rHand":
					if(!rightHand.alive){
						if(!rightPipe.alive){
							return;
						}else{
							sequencePoints = rightPipe.firingPoints;
							rightPipe.mySprite.PlayAnim("shoot");
						}
					}else{
						sequencePoints = rightHand.firingPoints;
						rightHand.mySprite.PlayAnim("shoot");
					}
					firePointCounter = 0;
					break;
				}
			}else{
				if(!leftPipe.alive){
					if(!leftHand.alive){
						return;
					}else{
						sequencePoints = leftHand.firingPoints;
						leftHand.mySprite.PlayAnim("shoot");
					}
				}else{
					sequencePoints = leftPipe.firingPoints;
					leftPipe.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
			}
			
			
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
			
			// Beats per second turn the per-beat delay into seconds: at 2 beats/s, 0.5 gives 0.25
			// s between bullets.
			float fireDelaySeconds = System.Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
			float delay = int.Parse(bulletCount) * fireDelaySeconds;
			
			curSequence = new FiringSequence();
			curSequence.Setup( projectileType, System.Convert.ToInt32(bulletCount), delay, FiringSequence.TARGETEDSTREAM, transform.position, 
					System.Convert.ToSingle(spreadAngle), System.Convert.ToInt32(numberOfWaves), 0, System.Convert.ToSingle(pulseLife), System.Convert.ToSingle(pulseScale),
					1, 0, System.Convert.ToBoolean(clockwise),System.Convert.ToBoolean(fireAtPlayer),
					System.Convert.ToSingle(firingAngle), fireDelaySeconds,
					System.Convert.ToInt32(cloneBulletAmount), System.Convert.ToInt32(cloneBulletDisplacement), System.Convert.ToSingle(speedScale) );
			firingSequence = true;
			
			// Seeding the next fire time stops FixedUpdate from advancing the firing point before
			// the first shot.
			lastFireTime = curSequence.GetNextFireTime();
		}
	}
	
	public override void OnSpawnAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen()) return;
		
		if(actionState != ENTRANCE) {
			if(!IsAlive() || IsDying() || IsOffScreen()) return;
			
			string spawnName = action.element.GetAttribute("spawn");
			
			actionState = SPAWNING;
			// A spawn value of "enemyC_2" brings three of those; anything else brings two
			// enemyE_2.
			if (spawnName == "enemyC_2"){
				SpawnEnemies("enemyC_2", 3);
			}else{
				SpawnEnemies("enemyE_2", 2);
			}
			head.isShooting = true;
			head.mySprite.PlayAnim("spawn");
		}
	}
	
	/// <summary>
	/// Calls for a dying or dead boss, or for a dead limb, are ignored. The head ends the fight;
	/// other limbs are only hidden with an explosion, and this method does not change their alive
	/// flag.
	/// </summary>
	public override void KillLimb(BossLimbBehavior limb) {
		if(IsDying() || !IsAlive() || !limb.alive ) return;
		
		if( limb == head ) {
            musicBehavior.Stop();
			head.mySprite.PlayAnim("death");
			StartDeath();
		} else {
			limb.mySprite.hidden = true;
			SpawnExplosion(limb.transform.position);
		}
	}
	
	/// <summary>
	/// Effects come from Recycler's pool, so each is placed and revived rather than instantiated.
	/// </summary>
	private void SpawnExplosion(Vector3 pos) {
		ExplosionBehavior newExplosion = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		newExplosion.transform.position = pos;
		newExplosion.Revive();
	}
	
	private void SpawnTeleport(Vector3 pos) {
		ExplosionBehavior newExplosion = Recycler.RecyclePrefab("teleport") as ExplosionBehavior;
		newExplosion.transform.position = pos;
		
		// Teleport effects are scaled to 500 on every axis to match the boss's world scale.
		newExplosion.transform.localScale = new Vector3(500.0f, 500.0f, 500.0f);
		newExplosion.Revive();
	}
	
	private void SpawnTeleportBack(Vector3 pos) {
		ExplosionBehavior newExplosion = Recycler.RecyclePrefab("teleportBack") as ExplosionBehavior;
		newExplosion.transform.position = pos;
		
		newExplosion.transform.localScale = new Vector3(500.0f, 500.0f, 500.0f);
		newExplosion.Revive();
	}

}
