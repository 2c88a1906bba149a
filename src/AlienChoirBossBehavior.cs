/*
 * Runs a boss made of limbs. Awake finds the limbs by child name, Start gives them draw layers,
 * and OnRevived resets them. Song-driven actions call the move, shoot and spawn handlers, which
 * set a target position, start a firing sequence with a limb's firing points, or spawn an enemy.
 * FixedUpdate then steers toward the target and steps the sequence, moving through those points in
 * turn. Killing the head through KillLimb starts a timed death: FixedUpdate scatters explosions
 * near the head until the timer runs out, then kills the boss.
 */
using UnityEngine;
using System;

public class AlienChoirBossBehavior : BossBehavior {

	public float acceleration = 300;
	public float maxSpeed = 400;
	/// <summary>
	/// Each shoot action replaces this sequence; FixedUpdate steps it only while firingSequence is
	/// true.
	/// </summary>
	protected FiringSequence curSequence;
	/// <summary>
	/// Firing points of the limb the last shoot action picked; firePointCounter indexes into them
	/// and wraps to 0.
	/// </summary>
	protected GameObject[] sequencePoints;
	protected bool firingSequence;
	protected BossLimbBehavior head;
	protected BossLimbBehavior leftWing;
	protected BossLimbBehavior leftMotor;
	protected BossLimbBehavior rightWing;
	protected BossLimbBehavior rightMotor;
	protected BossLimbBehavior cannon;
	protected Vector3 velocity;
	protected float lastFireTime;
	protected int firePointCounter;
	/// <summary>
	/// Seconds left in the death sequence, counted down only while dying and reset to 5 on revive.
	/// </summary>
	protected float deathTimer = 5.0f;
	/// <summary>
	/// The deathTimer value at which the next explosion spawns; StartDeath sets it one split below
	/// the timer, and each explosion lowers it by explosionSplit.
	/// </summary>
	protected float explosionTime;
	protected float explosionSplit = 0.3f;


	public override void Awake() {
		AwakeDisableHpBar();
		bossHPGUI.SyncName("Acappellion");
		lastMovePosition = transform.position;
		musicBehavior = GetComponent<MusicBehavior>();
		SongBlueprint currentSong = SongManager.GetCurrentSong();
		// The behavior blueprint is keyed by the object's tag; with no entry the method returns
		// before the sprite manager and limb fields below are set.
		if (!currentSong.enemyBehaviorMap.ContainsKey(tag)) {
			Debug.Log ("WARNING: the Boss enemy ''" + tag + "'' has no XML-defined behavior.");
			return;
		} else {
			musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[tag]);
		}

		spriteManager = TSGSystem.GetSpriteManager(this);
		// Limbs are matched by exact child name and children with other names are ignored; a limb
		// with no matching child keeps a null field, and Start, OnRevived and the action handlers
		// all use every limb field.
		foreach (Transform child in transform){
			if(child.name == "Head"){
				head = child.GetComponent<BossLimbBehavior>();
			}
			if(child.name == "Right Motor"){
				rightMotor = child.GetComponent<BossLimbBehavior>();
			}
			if(child.name == "Left Motor"){
				leftMotor = child.GetComponent<BossLimbBehavior>();
			}
			if(child.name == "Right Wing"){
				rightWing = child.GetComponent<BossLimbBehavior>();
			}
			if(child.name == "Left Wing"){
				leftWing = child.GetComponent<BossLimbBehavior>();
			}
			if(child.name == "Cannon"){
				cannon = child.GetComponent<BossLimbBehavior>();
			}
		}

	}

    public void Start()
    {
        // Wings get a draw layer from group 2, cannon and head from group 1, and motors from group
        // 0; the order is sorted once, after all six are set.
        leftWing.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
        rightWing.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
        cannon.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(1));
        head.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(1));
        rightMotor.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
        leftMotor.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));

        spriteManager.SortDrawingOrder();
    }

    public override void FixedUpdate() {
    

    if (IsDying ()) {

			// Each explosion goes within 100 units of the head in x and z, with a random uniform
			// scale between 0.1 and 1.
			deathTimer -= Time.deltaTime;
			// At most one explosion spawns per step. With the 5-second timer and 0.3 split, they
			// fall due at 4.7, 4.4 and so on down to 0.2, so about 16 appear before Kill runs at
			// 0.
			if (deathTimer <= explosionTime) {

				var dist = 100f;
				var dx = UnityEngine.Random.Range(-dist, dist);
				var dz = UnityEngine.Random.Range(-dist, dist);

				var ds = UnityEngine.Random.Range(.1f, 1f);
				SpawnExplosion (new Vector3 (head.transform.position.x + dx, 0, head.transform.position.z + dz), new Vector3(ds, ds, ds));
				explosionTime -= explosionSplit;
			}
			if (deathTimer <= 0.0f) {
				Kill ();
			}
			return;
		}

		// The entrance ends once the boss is within 30 units of its target; move and shoot actions
		// do nothing until then.
		if (actionState == ENTRANCE && Vector3.Distance(transform.position, targetPosition) < 30.0f) {
			actionState = MOVING;
	    }

		// Velocity gains 300 units per second toward the target and is capped at 400, with no
		// damping, so the boss overshoots and swings back around the target.
		Vector3 direction = targetPosition - transform.position;
		velocity += direction.normalized * acceleration * Time.fixedDeltaTime;
		if (velocity.magnitude > maxSpeed) {
			Vector3 newVelocity = velocity;
			newVelocity.Normalize();
			newVelocity *= maxSpeed;
			velocity = newVelocity;
		}
		transform.Translate(velocity * Time.fixedDeltaTime);
		if (firingSequence) {
			// The firing point is set from the current index every step, but the index moves on
			// only when Time.time passes the sequence's next fire time, so each shot comes from
			// the next point.
			curSequence.SetFiringPoint(sequencePoints[firePointCounter].transform.position);
			firingSequence = curSequence.UpdateSequence();
			if (Time.time > lastFireTime) {
				lastFireTime = curSequence.GetNextFireTime();
				firePointCounter++;
				if (firePointCounter >= sequencePoints.Length) {
					firePointCounter = 0;
				}
			}
		}
	}

	/// <summary>
	/// Restores the full boss after a revive: timer, entrance target, and every limb idle, visible
	/// and alive again.
	/// </summary>
	public override void OnRevived() {
		base.OnRevived();
		deathTimer = 5.0f;
		lastMovePosition = transform.position;
		// The entrance target is mid-width and 200 height-scaled units below the top camera edge.
		targetPosition = new Vector3(TSGSystem.worldHalfWidth, 0, TSGSystem.GetTopCameraEdge() - 200 * TSGSystem.heightScale);
		actionState = ENTRANCE;
		leftWing.mySprite.PlayAnim("idle");
		rightWing.mySprite.PlayAnim("idle");
		head.mySprite.PlayAnim("idle");
		rightMotor.mySprite.PlayAnim("idle");
		leftMotor.mySprite.PlayAnim("idle");
		cannon.mySprite.PlayAnim("idle");
		leftWing.mySprite.hidden = false;
		rightWing.mySprite.hidden = false;
		head.mySprite.hidden = false;
		rightMotor.mySprite.hidden = false;
		leftMotor.mySprite.hidden = false;
		cannon.mySprite.hidden = false;
		leftWing.alive = true;
		rightWing.alive = true;
		head.alive = true;
		rightMotor.alive = true;
		leftMotor.alive = true;
		cannon.alive = true;
	}

	/// <summary>
	/// Only the head stays visible, so its death animation plays while the other five limbs vanish.
	/// </summary>
	public override void StartDeath() {
		// extra handling
		dying = true;
		explosionTime = deathTimer - explosionSplit;
		finishMeasure = SongManager.GetCurMeasure();
		head.alive = false;
		leftWing.mySprite.hidden = true;
		leftWing.alive = false;
		leftMotor.mySprite.hidden = true;
		leftMotor.alive = false;
		rightWing.mySprite.hidden = true;
		rightWing.alive = false;
		rightMotor.mySprite.hidden = true;
		rightMotor.alive = false;
		cannon.mySprite.hidden = true;
		cannon.alive = false;
		SpawnedEnemiesLeave();
	}

	public override void OnMoveAction(ActionBlueprint action) {
		if (!IsAlive() || IsDying() || IsOffScreen()) {
			return;
		}
		if (actionState != ENTRANCE) {
			// Each move action sends the target to the other side. A target left of centre goes to
			// the right edge minus worldHalfWidth / 1.5; otherwise it goes to worldHalfWidth / 1.5
			// (320 for a half width of 480).
			if (targetPosition.x < TSGSystem.worldHalfWidth) {
				targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			} else {
				targetPosition = new Vector3(TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			}
		}
	}

	public override void OnShootAction(ActionBlueprint action) {
		// Shooting is also refused while hurt. During the entrance this method changes nothing.
		if (!IsAlive() || IsDying() || IsOffScreen() || actionState == HURT) {
			return;
		}
		if (actionState != ENTRANCE) {
			actionState = SHOOTING;
			curSequence = new FiringSequence();
			// A wing or motor request falls back to the other limb on the same side if the named
			// one is dead, and returns if both are dead. The cannon has no fallback, and any other
			// value acts like "lWing".
			string limbToUse = action.element.GetAttribute("limbToFire");
			switch (limbToUse) {
			case "lWing":
				if (!leftWing.alive) {
					if (!leftMotor.alive) {
						return;
					}
					sequencePoints = leftMotor.firingPoints;
					leftMotor.mySprite.PlayAnim("shoot");
				} else {
					sequencePoints = leftWing.firingPoints;
					leftWing.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
				break;
			case "rWing":
				if (!rightWing.alive) {
					if (!rightMotor.alive) {
						return;
					}
					sequencePoints = rightMotor.firingPoints;
					rightMotor.mySprite.PlayAnim("shoot");
				} else {
					sequencePoints = rightWing.firingPoints;
					rightWing.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
				break;
			case "lMotor":
				if (!leftMotor.alive) {
					if (!leftWing.alive) {
						return;
					}
					sequencePoints = leftWing.firingPoints;
					leftWing.mySprite.PlayAnim("shoot");
				} else {
					sequencePoints = leftMotor.firingPoints;
					leftMotor.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
				break;
			case "rMotor":
				if (!rightMotor.alive) {
					if (!rightWing.alive) {
						return;
					}
					sequencePoints = rightWing.firingPoints;
					rightWing.mySprite.PlayAnim("shoot");
				} else {
					sequencePoints = rightMotor.firingPoints;
					rightMotor.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
				break;
			case "cannon":
				if (!cannon.alive) {
					return;
				}
				sequencePoints = cannon.firingPoints;
				cannon.mySprite.PlayAnim("shoot");
				firePointCounter = 0;
				break;
			default:
				if (!leftWing.alive) {
					if (!leftMotor.alive) {
						return;
					}
					sequencePoints = leftMotor.firingPoints;
					leftMotor.mySprite.PlayAnim("shoot");
				} else {
					sequencePoints = leftWing.firingPoints;
					leftWing.mySprite.PlayAnim("shoot");
				}
				firePointCounter = 0;
				break;
			}
			// Missing attributes take defaults. Values that do not parse make the Convert and
			// int.Parse calls throw: booleans must read true or false, and counts must be whole
			// numbers.
			string proj = action.element.GetAttribute("projectile");
			string bulletCount = action.element.GetAttribute("bulletCount");
			string spreadAngle = action.element.GetAttribute("spreadAngle");
			string clockwise = action.element.GetAttribute("clockwise");
			string fireDelay = action.element.GetAttribute("fireDelay");
			string doAim = action.element.GetAttribute("fireAtPlayer");
			string fireAngle = action.element.GetAttribute("firingAngle");
			string waves = action.element.GetAttribute("numberOfWaves");
			string delayPerBeat = action.element.GetAttribute("fireDelayPerBeat");
			string cloneBulletAmount = action.element.GetAttribute("cloneBulletAmount");
			string cloneBulletDisplacement = action.element.GetAttribute("cloneBulletDisplacement");
			string pulseScale = action.element.GetAttribute("pulseScale");
			string pulseLife = action.element.GetAttribute("pulseLife");
			string scale = action.element.GetAttribute("speedScale");
			if (proj == string.Empty) {
				proj = "bulletA";
			}
			if (bulletCount == string.Empty) {
				bulletCount = "1";
			}
			if (spreadAngle == string.Empty) {
				spreadAngle = "0";
			}
			if (clockwise == string.Empty) {
				clockwise = "true";
			}
			if (fireDelay == string.Empty) {
				fireDelay = "1";
			}
			if (doAim == string.Empty) {
				doAim = "false";
			}
			if (fireAngle == string.Empty) {
				fireAngle = "180";
			}
			if (waves == string.Empty) {
				waves = "1";
			}
			if (delayPerBeat == string.Empty) {
				delayPerBeat = "0";
			}
			if (cloneBulletAmount == string.Empty) {
				cloneBulletAmount = "1";
			}
			if (cloneBulletDisplacement == string.Empty) {
				cloneBulletDisplacement = "0";
			}
			if (pulseScale == string.Empty) {
				pulseScale = "1.0";
			}
			if (pulseLife == string.Empty) {
				pulseLife = "-1.0";
			}
			if(scale == string.Empty) {
				scale = "1";
			}
			if (pulseLife == string.Empty) {
				pulseLife = "-1.0";
			}
			// The per-beat count over beats per second: 0.5 over 2 gives a 0.25 gap, and 5 bullets
			// give fireTime 1.25.
			float beatDelay = Convert.ToSingle(delayPerBeat) / SongManager.GetBeatsPerSecond();
			float fireTime = int.Parse(bulletCount) * beatDelay;
			curSequence.Setup(
				proj,
				Convert.ToInt32(bulletCount),
				fireTime,
				FiringSequence.TARGETEDSTREAM,
				transform.position,
				Convert.ToSingle(spreadAngle),
				Convert.ToInt32(waves),
				0,
				Convert.ToSingle(pulseLife),
				Convert.ToSingle(pulseScale),
				1,
				0,
				Convert.ToBoolean(clockwise),
				Convert.ToBoolean(doAim),
				Convert.ToSingle(fireAngle),
				beatDelay,
				Convert.ToInt32(cloneBulletAmount),
				Convert.ToInt32(cloneBulletDisplacement),
				Convert.ToSingle(scale)
			);
			firingSequence = true;
			// The first fire time is taken here, so the first FixedUpdate step fires from point 0
			// before the counter moves on.
			lastFireTime = curSequence.GetNextFireTime();
		}
	}

	public override void OnSpawnAction(ActionBlueprint action) {
		if (!IsAlive() || IsDying() || IsOffScreen()) {
			return;
		}
		if (actionState != ENTRANCE) {
			if (!IsAlive() || IsDying() || IsOffScreen() || actionState == HURT) {
				return;
			}
			actionState = SPAWNING;
			// Spawns one "enemyE" and plays the head's spawn animation.
			SpawnEnemies("enemyE", 1);
			head.isShooting = true;
			head.mySprite.PlayAnim("spawn");
		}
	}

	/// <summary>
	/// Ignored while dying, when the boss is dead, or for a limb already marked dead. Killing the
	/// head ends the fight; any other limb is only hidden, with one unit-scale explosion at its
	/// spot.
	/// </summary>
	public override void KillLimb(BossLimbBehavior limb) {
		if (IsDying() || !IsAlive() || !limb.alive) {
			return;
		}
		if (limb == head) {
			musicBehavior.Stop();
			head.mySprite.PlayAnim("death");
			StartDeath();
			return;
		}
		limb.mySprite.hidden = true;
		SpawnExplosion(limb.transform.position);
	}

	/// <summary>
	/// Explosions come from the recycler pool, so the scale is reset to one here; the random-scale
	/// overload below sets its own scale instead.
	/// </summary>
	void SpawnExplosion(Vector3 pos){
		ExplosionBehavior e = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		e.transform.position = pos;
		e.transform.localScale = Vector3.one;
		e.Revive();
	}
	void SpawnExplosion(Vector3 pos, Vector3 scale){
		ExplosionBehavior e = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		e.transform.position = pos;
		e.transform.localScale = scale;
		e.Revive();
	}
}
