/*
 * Runs a boss built from five child limbs. Awake finds the limbs by name and loads the behavior
 * blueprint for this tag, and Start orders their draw layers. Each physics step the body
 * accelerates toward targetPosition, which OnRevived sets for the entrance and OnMoveAction later
 * flips between two x positions. OnShootAction picks a living limb's firing points and builds a
 * FiringSequence, which FixedUpdate runs while stepping through those points in turn. KillLimb
 * hides lost limbs, and losing the head starts death: FixedUpdate then scatters explosions around
 * the head until deathTimer runs out and Kill is called.
 */
using UnityEngine;

public class GuitarDevilBossBehavior : BossBehavior {
	
	public float acceleration = 300f;
	public float maxSpeed = 400f;
	
	/// <summary>
	/// Seconds left in the death phase; OnRevived resets it to 5.
	/// </summary>
	protected float deathTimer = 5f;
	/// <summary>
	/// Seconds between death explosions. explosionTime holds the deathTimer value at which the next
	/// explosion goes off.
	/// </summary>
	protected float explosionSplit = 0.3f;
	
	protected float explosionTime = 0f;
	
	protected FiringSequence curSequence;
	/// <summary>
	/// Firing points of the limb chosen by the last shoot action, which FixedUpdate uses in turn.
	/// </summary>
	protected GameObject[] sequencePoints;
	protected bool firingSequence;
	
	protected BossLimbBehavior head;
	protected BossLimbBehavior leftWing;
	protected BossLimbBehavior leftMotor;
	protected BossLimbBehavior rightWing;
	protected BossLimbBehavior rightMotor;
	
	protected Vector3 velocity;
	
	/// <summary>
	/// The Time.time value after which FixedUpdate advances to the next firing point.
	/// </summary>
	protected float lastFireTime;
	protected int firePointCounter;
	
	public override void Awake () {
		AwakeDisableHpBar();
		bossHPGUI.SyncName("Lord of Ash");
		
		lastMovePosition = transform.position;
		
		musicBehavior = GetComponent<MusicBehavior>();
		
		// With no XML behavior for this tag the method returns early, leaving the blueprint,
		// sprite manager and limb references unassigned.
		if(!SongManager.GetCurrentSong().enemyBehaviorMap.ContainsKey(tag)) {
			Debug.Log("WARNING: the Boss enemy ''"+tag+"'' has no XML-defined behavior.");
			return;
		}
		
		musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[tag]);
		spriteManager = TSGSystem.GetSpriteManager(this);
		
		// Only direct children are searched, and names must match exactly; a missing child leaves
		// that limb field null.
		foreach(Transform child in transform) {
			if(child.name == "Head") {
				head = child.GetComponent<BossLimbBehavior>();
			} else if (child.name == "Right Motor") {
				rightMotor = child.GetComponent<BossLimbBehavior>();
			} else if (child.name == "Left Motor") {
				leftMotor = child.GetComponent<BossLimbBehavior>();
			} else if (child.name == "Right Wing") {
				rightWing = child.GetComponent<BossLimbBehavior>();
			} else if (child.name == "Left Wing") {
				leftWing = child.GetComponent<BossLimbBehavior>();
			}
		} 
	}

	public void Start () {
		// The wings request draw layer 2, the head 1 and the motors 0 from the sprite manager, and
		// SortDrawingOrder is called once all five are set.
		leftWing.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));	
		rightWing.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
		head.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(1));		
		rightMotor.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		leftMotor.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		
		spriteManager.SortDrawingOrder();
	}
	
	public override void FixedUpdate () {
		if(IsDying()) {
			// In FixedUpdate Unity's Time.deltaTime equals the fixed step, so this counts down in
			// seconds.
			deathTimer -= Time.deltaTime;
			
			// With deathTimer 5 and explosionSplit 0.3, StartDeath sets explosionTime to 4.7.
			// Explosions then fire near 4.7, 4.4 and so on down to about 0.2, at most one per
			// step.
			if(deathTimer <= explosionTime) {
				// spawn explosion 
				float offset = 100f;
				float xOffset = Random.Range(-offset, offset);
				float zOffset = Random.Range(-offset, offset);
				
				float scale = Random.Range(0.1f, 1f);
			
				// Explosions land within 100 units of the head in x and z, at y 0, with a random
				// uniform scale from 0.1 to 1.
				SpawnExplosion(new Vector3(head.transform.position.x + xOffset, 0f, head.transform.position.z + zOffset),
					new Vector3(scale, scale, scale));
				
				explosionTime -= explosionSplit;
			}	
			
			// Kill runs once the timer reaches zero. The return below keeps a dying boss from
			// moving or firing.
			if(deathTimer <= 0f) {
				Kill();
			}
				
			return;
		}
			
		// The entrance ends when the body is within 30 units of its target. After that, move,
		// shoot and spawn actions take effect.
		if(actionState == BossBehavior.ENTRANCE && Vector3.Distance(transform.position, targetPosition) < 30f) {
			actionState = BossBehavior.MOVING;
		}
		
		// Get target position.
		Vector3 vectorToTarget = targetPosition - transform.position;
		
		// Velocity change.
		velocity+= vectorToTarget.normalized * acceleration * Time.fixedDeltaTime;
		
		// Limit speed.
		if(velocity.magnitude > maxSpeed){
			// There is no braking, so the body can pass its target and swing back; only its speed
			// is capped at maxSpeed.
			Vector3 clampedVelocity = velocity;
			clampedVelocity.Normalize();
			clampedVelocity *= maxSpeed;
			velocity = clampedVelocity;
		}
		
		// Move.
		transform.Translate(velocity * Time.fixedDeltaTime);
		
		if(firingSequence) {
			// The firing point is set before UpdateSequence, so each shot leaves from the chosen
			// limb's current point.
			curSequence.SetFiringPoint(sequencePoints[firePointCounter].transform.position);
			firingSequence = curSequence.UpdateSequence();
		
			// Once Time.time passes lastFireTime, the next fire time is stored and the point index
			// wraps around; with three points it goes 0, 1, 2, 0.
			if(Time.time > lastFireTime) {
				lastFireTime = curSequence.GetNextFireTime();
				
				firePointCounter++;
				if(firePointCounter >= sequencePoints.Length) {
					firePointCounter = 0;
				}
			}
		}
	}
	
	public override void OnRevived() {
		base.OnRevived();
		// Restores the full death countdown for the next death.
		deathTimer = 5f;
		
		lastMovePosition = transform.position;
		// The entrance target is the horizontal centre, 200 units scaled by heightScale below the
		// top camera edge.
		targetPosition = new Vector3(TSGSystem.worldHalfWidth, 0f, TSGSystem.GetTopCameraEdge() - (200f * TSGSystem.heightScale));
		actionState = BossBehavior.ENTRANCE;
		
		leftWing.mySprite.PlayAnim("idle");
		rightWing.mySprite.PlayAnim("idle");
		head.mySprite.PlayAnim("idle");
		rightMotor.mySprite.PlayAnim("idle");
		leftMotor.mySprite.PlayAnim("idle");
		
		leftWing.mySprite.hidden = false;
		rightWing.mySprite.hidden = false;
		head.mySprite.hidden = false;
		rightMotor.mySprite.hidden = false;
		leftMotor.mySprite.hidden = false;
		
		leftWing.alive = true;
		rightWing.alive = true;
		head.alive = true;
		rightMotor.alive = true;
		leftMotor.alive = true;
	}
	
	public override void StartDeath() {
		dying = true;
		
		// The first explosion is due one split after death starts.
		explosionTime = deathTimer - explosionSplit;
		
		finishMeasure = SongManager.GetCurMeasure();
		
		// The head stays visible while the other four limbs are hidden, and all five are marked
		// dead.
		head.alive = false;
		leftWing.mySprite.hidden = true;
		leftWing.alive = false;
		leftMotor.mySprite.hidden = true;
		leftMotor.alive = false;
		rightWing.mySprite.hidden = true;
		rightWing.alive = false;
		rightMotor.mySprite.hidden = true;
		rightMotor.alive = false;
		
		SpawnedEnemiesLeave();
	}
	
	public override void OnMoveAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen()) {
			return;
		}
		
		// Outside the entrance, each move flips the target x between two sides. A target left of
		// centre moves to the right edge minus worldHalfWidth / 1.5, any other to worldHalfWidth /
		// 1.5. With a half width of 600 and a right edge of 1200, the two targets are 800 and 400.
		if(actionState != BossBehavior.ENTRANCE) {
			if(targetPosition.x < TSGSystem.worldHalfWidth) {
				targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			} else {
				targetPosition = new Vector3(TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			}
		}
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		// Shots are ignored while hurt, and during the entrance nothing below runs.
		if(!IsAlive() || IsDying() || IsOffScreen() || actionState == BossBehavior.HURT) {
			return;
		}
		
		if(actionState != BossBehavior.ENTRANCE) {
			string limbToFire = action.element.GetAttribute("limbToFire");
			
			// Each side falls back to its other limb when the named one is dead. With both dead,
			// no pattern is fired, and the state and the running sequence are left as they were.
			if(limbToFire != null) {
				switch(limbToFire) {
					case "lWing" : 
						if(leftWing.alive) {
							sequencePoints = leftWing.firingPoints;
							leftWing.mySprite.PlayAnim("shoot");
						} else if (leftMotor.alive) {
							sequencePoints = leftMotor.firingPoints;
							leftMotor.mySprite.PlayAnim("shoot");
						} else {
							return;
						}
						// Each new pattern restarts at the first firing point of the chosen limb.
						firePointCounter = 0;break;
					case "rWing" :
						if(rightWing.alive) {
							sequencePoints = rightWing.firingPoints;
							rightWing.mySprite.PlayAnim("shoot");
						} else if (rightMotor.alive) {
							sequencePoints = rightMotor.firingPoints;
							rightMotor.mySprite.PlayAnim("shoot");
						} else {
							return;
						}
						firePointCounter = 0;break;
					case "lMotor" : 
						if(leftMotor.alive) {
							sequencePoints = leftMotor.firingPoints;
							leftMotor.mySprite.PlayAnim("shoot");
						} else if (leftWing.alive) {
							sequencePoints = leftWing.firingPoints;
							leftWing.mySprite.PlayAnim("shoot");
						} else {
							return;
						}
						firePointCounter = 0;break;
					case "rMotor" :
						if(rightMotor.alive) {
							sequencePoints = rightMotor.firingPoints;
							rightMotor.mySprite.PlayAnim("shoot");
						} else if (rightWing.alive) {
							sequencePoints = rightWing.firingPoints;
							rightWing.mySprite.PlayAnim("shoot");
						} else {
							return;
						}
						firePointCounter = 0;break;
					// An unrecognised limb name behaves like lWing.
					default :
						if(leftWing.alive) {
							sequencePoints = leftWing.firingPoints;
							leftWing.mySprite.PlayAnim("shoot");
						} else if (leftMotor.alive) {
							sequencePoints = leftMotor.firingPoints;
							leftMotor.mySprite.PlayAnim("shoot");
						} else {
							return;
						}
						firePointCounter = 0;break;
				}
			} else {
				if(leftWing.alive) {
					sequencePoints = leftWing.firingPoints;
					leftWing.mySprite.PlayAnim("shoot");
				} else if (leftMotor.alive) {
					sequencePoints = leftMotor.firingPoints;
					leftMotor.mySprite.PlayAnim("shoot");
				} else {
					return;
				}
				firePointCounter = 0;
			}
			actionState = BossBehavior.SHOOTING;
			// Empty attributes below fall back to fixed defaults, and fireDelayPerBeat is turned
			// into seconds using the song's beats per second.
			curSequence = new FiringSequence();
			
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
			
			float fireDelaySeconds = System.Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
			float fireTime = (int.Parse(bulletCount) * fireDelaySeconds);
			
			// transform.position is only the starting point; FixedUpdate replaces it with the
			// chosen limb's points.
			curSequence.Setup(projectile, System.Convert.ToInt32(bulletCount),  fireTime, FiringSequence.TARGETEDSTREAM, transform.position,
				System.Convert.ToSingle(spreadAngle), System.Convert.ToInt32(numberOfWaves), 0, System.Convert.ToSingle(pulseLife),
				System.Convert.ToSingle(pulseScale),1, 0, System.Convert.ToBoolean(clockwise), System.Convert.ToBoolean(fireAtPlayer), 
				System.Convert.ToSingle(firingAngle), fireDelaySeconds, System.Convert.ToInt32(cloneBulletAmount), 
				System.Convert.ToInt32(cloneBulletDisplacement), System.Convert.ToSingle(speedScale));
			
			firingSequence = true;
			// Seeding lastFireTime keeps FixedUpdate on the first point until the first shot time
			// passes.
			lastFireTime = curSequence.GetNextFireTime();
		}
	}
	
	public override void OnSpawnAction(ActionBlueprint action) {
		if(!IsAlive() || IsDying() || IsOffScreen()) {
			return;
		}
		
		if(actionState != BossBehavior.ENTRANCE) {
			if(!IsAlive() || IsDying() || IsOffScreen()) {
				return;
			}
			
			actionState = BossBehavior.SPAWNING;
			
			
			// Spawns three enemyA and flags the head as shooting while it plays its spawn
			// animation.
			SpawnEnemies("enemyA", 3);
			
			head.isShooting = true;
			head.mySprite.PlayAnim("spawn");
		}
	}
	
	public override void KillLimb(BossLimbBehavior limb) {
		// Limbs already marked dead are ignored.
		if(IsDying() || !IsAlive() || !limb.alive) {
			return;
		}
		
		// Losing the head stops the music, plays its death animation and starts the explosion
		// countdown through StartDeath.
		if(limb == head) {
			musicBehavior.Stop();
			head.mySprite.PlayAnim("death");
			
			StartDeath();
			
			return;
		}
		
		// Any other limb is only hidden here and given one full-size explosion.
		limb.mySprite.hidden = true;
		SpawnExplosion(limb.transform.position);
	}
	
	private void SpawnExplosion(Vector3 pos) {
		var explosion = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		explosion.transform.position = pos;
		// Scale is reset because the other overload resizes explosions taken from the same pooled
		// prefab.
		explosion.transform.localScale = Vector3.one;
		explosion.Revive();
	}
	
	private void SpawnExplosion(Vector3 pos, Vector3 scale) {
		var explosion = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		explosion.transform.position = pos;
		// Used by the death sequence for randomly sized explosions.
		explosion.transform.localScale = scale;
		explosion.Revive();
	}
}
