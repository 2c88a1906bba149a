/*
 * Runs a boss with two movement modes that move actions switch between. In bound mode it steers
 * toward a target whose z follows the player, inside a band near the top of the screen. In unbound
 * mode it flies straight and speeds up across the whole screen, turning about 80 degrees away from
 * the nearest wall after passing close to the player. Shoot actions either start a firing
 * sequence, turned to face backward while unbound, or grow an ice-cube projectile over several
 * timed calls and then release it at the player. Damage, a leaving run and wind-down checks decide
 * when the boss dies or stops acting.
 */
using UnityEngine;
using System;

public class FrostMidBossBehavior : BossBehavior {

	public float acceleration = 300;
	public float maxSpeed = 400;
	[SerializeField]
	protected Vector3 velocity;
	/// <summary>
	/// Action state for charging an ice cube: the boss stops translating, though its velocity keeps
	/// building, and its spawn animation loops.
	/// </summary>
	public static int CHARGING = 8;
	protected bool pulseOut;
	/// <summary>
	/// The Rect fields serve as limits, not as size. x is the minimum x, width the maximum x, y the
	/// maximum z, and height the minimum z, as the clamp in FixedUpdate reads them.
	/// </summary>
	protected Rect moveBounds;
	protected FrostFiringSequence curSequence;
	protected bool firingSequence;
	private Transform myTransform;
	private float myWidth;

	private bool forceToTop = false;

	private bool reversed = false;

	//charge variables
	private ProjectileBehavior iceCube;

	/// <summary>
	/// Set when an unbound step stops short of the player; the next unbound move action then turns
	/// the boss instead of picking a random heading.
	/// </summary>
	private bool hitPlayerWhileUnbound = false;

	public override void Awake() {
		bossHPGUI.SyncName("Boreageist");
		myTransform = transform;
		base.Awake();
		myWidth = mySprite.width * 0.5f;
		// The bound band runs from 1.5 × worldHalfHeight up to the top camera edge, inset by half
		// the sprite width on each side; with a half height of 360, the boss stays at z ≥ 540.
		moveBounds = new Rect(
			TSGSystem.GetLeftCameraEdge() + myWidth,
			TSGSystem.GetTopCameraEdge(),
			TSGSystem.GetRightCameraEdge() - myWidth,
			TSGSystem.worldHalfHeight + TSGSystem.worldHalfHeight / 2
		);
		targetPosition = new Vector3(TSGSystem.worldHalfWidth, 0, 0);
	}

	public override void FixedUpdate() {
		if (IsDying() || isWindingDown) {
			return;
		}


		if (!reversed) {

			Vector3 playerPosition = TSGSystem.player.transform.position;

			// After returning from unbound mode, the full-screen bounds stay until the boss climbs
			// above the band's floor. Then the band is restored and the velocity is zeroed. Until
			// that happens, the target's z is not replaced by the player's.
			if (forceToTop) {
				if (myTransform.position.z > TSGSystem.worldHalfHeight + TSGSystem.worldHalfHeight / 2) {

					moveBounds = new Rect (
						TSGSystem.GetLeftCameraEdge() + myWidth,
						TSGSystem.GetTopCameraEdge(),
						TSGSystem.GetRightCameraEdge() - myWidth,
						TSGSystem.worldHalfHeight + TSGSystem.worldHalfHeight / 2
					);
					forceToTop = false;
					velocity = Vector3.zero;
				}
			} else {
				targetPosition.z = playerPosition.z;
			}

			// Same steering as bound mode: gain acceleration toward the target, cap at maxSpeed.
			// While charging, velocity still builds but the boss does not move.
			Vector3 direction = targetPosition - transform.position;
			velocity += direction.normalized * acceleration * Time.fixedDeltaTime;
			if (velocity.magnitude > maxSpeed) {
				Vector3 newVelocity = velocity;
				newVelocity.Normalize();
				newVelocity *= maxSpeed;
				velocity = newVelocity;
			}
			if (actionState != CHARGING) {
				transform.Translate (velocity * Time.fixedDeltaTime);
			}
		} else {
			Vector3 playerPosition = TSGSystem.player.transform.position;
			Vector3 direction = playerPosition - new Vector3(myTransform.position.x, myTransform.position.y, myTransform.position.z);
			// Unbound velocity grows along its own direction rather than toward the player, so the
			// boss flies straight until a wall or a move action changes its heading.
			velocity += velocity.normalized * acceleration * Time.fixedDeltaTime;
			if (velocity.magnitude > maxSpeed) {
				Vector3 newVelocity = velocity;
				newVelocity.Normalize();
				newVelocity *= maxSpeed;
				velocity = newVelocity;
			}
			if (actionState != CHARGING) {
				// Within about 95 units of the player (squared distance 9000), and heading within
				// 40 degrees of them, the boss holds still for the step and flags the near miss.
				if (direction.sqrMagnitude < 9000.0f && Vector3.Angle (velocity.normalized, direction) < 40) {
					hitPlayerWhileUnbound = true;
				} else {
					hitPlayerWhileUnbound = false;
					transform.Translate (velocity * Time.fixedDeltaTime);
				}
			}
		}




		// A leaving boss drifts right and up at a fixed rate, and dies once it is 600 units past
		// the right limit.
		if (leaving) {
			myTransform.Translate(new Vector3(500, 0, 150) * Time.fixedDeltaTime);
			if (myTransform.position.x > moveBounds.width + 600) {
				actionState = DYING;
				StartDeath();
			}
		} else {
			Vector3 temp = myTransform.position;
			bool anyChanged = false;
			if (temp.x > moveBounds.width) {
				temp.x = moveBounds.width;
				velocity.x = 0;
				anyChanged = true;
				// In unbound mode, touching any limit stops the boss completely until the next
				// move action sets a new velocity.
				if (reversed) {
					velocity = Vector3.zero;
				}
			} else if (temp.x < moveBounds.x) {
				temp.x = moveBounds.x;
				velocity.x = 0;
				anyChanged = true;
				if (reversed) {
					velocity = Vector3.zero;
				}
			}
			if (temp.z > moveBounds.y) {
				temp.z = moveBounds.y;
				velocity.z = 0;
				anyChanged = true;
				if (reversed) {
					velocity = Vector3.zero;
				}
			} else if (temp.z < moveBounds.height) {
				temp.z = moveBounds.height;
				velocity.z = 0;
				anyChanged = true;
				if (reversed) {
					velocity = Vector3.zero;
				}
			}
			if (anyChanged) {
				myTransform.position = temp;
			}
			if (firingSequence) {
				curSequence.SetFiringPoint(myTransform.position);
				firingSequence = curSequence.UpdateSequence();
			}
		}
	}

	public override void ReduceHealth(float amount) {
		// Damage is multiplied by 4 in normal mode, so 10 becomes 40. Music stops on death only
		// when no wind-down phase follows and the mode is not normal.
		if (IsDying() || cameo || isWindingDown) {
			return;
		}
		if (normal) {
			amount *= 4f;
		}
		health -= amount;
		healthPercent = health / maxHealth;
		if (health <= 0) {
			if (!windDownPhaseFollows && !normal) {
				musicBehavior.Stop();
			}
			actionState = DYING;
			StartDeath();
		}
		// Death already set the state to DYING, so only a surviving boss that is moving plays the
		// hit animation.
		if (actionState == MOVING) {
			actionState = HURT;
			mySprite.PlayAnim("hit");
		}
		if (!cameo) {
			SyncBar ();
		}
	}

	public override void OnMoveAction(ActionBlueprint action) {
		if (!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		// "unbound" switches to faster straight-line flight over the whole screen and turns boss
		// push off; "false" returns to the top band; any other value flips the target side as in
		// bound mode.
		if (action.element.GetAttribute("unbound") == "true") {
			acceleration = 400;
			maxSpeed = 580;
			reversed = true;

			moveBounds = new Rect(
				TSGSystem.GetLeftCameraEdge() + myWidth,
				TSGSystem.GetTopCameraEdge(),
				TSGSystem.GetRightCameraEdge() - myWidth,
				TSGSystem.GetBottomCameraEdge()
			);

			if (!hitPlayerWhileUnbound) {
				// Each component is a random value from 0 to 1, signed toward the middle of the
				// screen. FixedUpdate then grows this short vector along its direction.
				float xDir;
                if (myTransform.position.x > TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth)
                {
					xDir = -UnityEngine.Random.value;
                }
                else
                {
					xDir = UnityEngine.Random.value;
                }

				float zDir;
				if (myTransform.position.z > TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight)
                {
					zDir = -UnityEngine.Random.value;
                }
                else
                {
					zDir = UnityEngine.Random.value;
				}

				velocity = new Vector3(xDir, 0, zDir);
			} else {
				// The heading angle is measured clockwise from +z, from 0 to 360, to match the
				// sin-for-x, cos-for-z vector built below.
				float angle = Vector3.Angle(velocity, new Vector3(0, 0, 1));
                if (velocity.x < 0)
                {
					angle = 360 - angle;
				}

				float leftAngle = angle + 80;
				float rightAngle = angle - 80;

				if (leftAngle > 360)
                {
					leftAngle -= 360;
                } else if (leftAngle < 0)
                {
					leftAngle += 360;
				}

                if (rightAngle > 360)
                {
					rightAngle -= 360;
                } else if (rightAngle < 0)
                {
					rightAngle += 360;
				}


				float yDir;
				if (TSGSystem.GetTopCameraEdge() - myTransform.position.z < myTransform.position.z - TSGSystem.GetBottomCameraEdge())
                {
					yDir = TSGSystem.GetTopCameraEdge() - myTransform.position.z;
				}
                else
                {
					yDir = -(myTransform.position.z - TSGSystem.GetBottomCameraEdge());
				}

				float xDir;
                if (TSGSystem.GetRightCameraEdge() - myTransform.position.x < myTransform.position.x - TSGSystem.GetLeftCameraEdge())
                {
					xDir = TSGSystem.GetRightCameraEdge() - myTransform.position.x;
				}
                else
                {
					xDir = -(myTransform.position.x - TSGSystem.GetLeftCameraEdge());
				}

				float normalAngle;
                if (Math.Abs(xDir) < Math.Abs(yDir))
                {
					// Nearest edge is picked by the smaller distance, and normalAngle points away
					// from it.
					normalAngle = xDir > 0 ? 270 : 90;
                }
                else
                {
					normalAngle = yDir > 0 ? 180 : 0;
				}

				float ansAngle;
				// Of the two turns of 80 degrees, the one closer to the away-from-wall angle wins.
				// For example, a heading of 30 with the right wall nearest gives 110 and 310; 310
				// is 40 degrees from 270, so the new velocity is about (-0.77, 0, 0.64).
				float leftDiff = Mathf.Abs(Mathf.DeltaAngle(leftAngle, normalAngle));
				float rightDiff = Mathf.Abs(Mathf.DeltaAngle(rightAngle, normalAngle));

                if (leftDiff < rightDiff)
                {
                    ansAngle = leftAngle;
                }
                else
                {
                    ansAngle = rightAngle;
                }

                velocity = new Vector3(Mathf.Sin(ansAngle * Mathf.Deg2Rad), 0, Mathf.Cos(ansAngle * Mathf.Deg2Rad));
			}
			bossPush.isOn = false;
		} else if (action.element.GetAttribute("unbound") == "false") {
			velocity = Vector3.zero;
			if (UnityEngine.Random.value > 0.5f) {
				// Picks one side at random and aims a quarter half-height below the top edge, with
				// bound speed restored.
				targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight / 4);
			} else {
				targetPosition = new Vector3(TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, TSGSystem.GetTopCameraEdge() - TSGSystem.worldHalfHeight / 4);
			}

			acceleration = 300;
			maxSpeed = 400;
			forceToTop = true;
			reversed = false;
			bossPush.isOn = true;
		} else {
			if (targetPosition.x < TSGSystem.worldHalfWidth) {
				targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			} else {
				targetPosition = new Vector3(TSGSystem.worldHalfWidth / 1.5f, targetPosition.y, targetPosition.z);
			}
		}
	}

	void ShootChargedBullet() {
		// Calculate spawn angle
		Transform iceCubeTransform = iceCube.transform;
		float spawnAngle = 0;
		if (TSGSystem.player.transform.position == myTransform.position)
        {
			spawnAngle = 180;
        }
        else
        {
			Vector3 normalized = Vector3.Normalize(TSGSystem.player.transform.position - myTransform.position);
			Vector2 targetDir = new Vector2(normalized.x, normalized.z);
			spawnAngle = (targetDir.x > 0 ? Vector2.Angle(Vector2.up, targetDir) : -Vector2.Angle(Vector2.up, targetDir));
		}
		iceCubeTransform.localEulerAngles = new Vector3(0, spawnAngle, 0);


		// Giving the cube speed releases it. Leaving the charging state lets the boss move again,
		// and cancelling Charge stops its growth.
		iceCube.speed = 150;

		actionState = SPAWNING;
		CancelInvoke("Charge");
	}

	void Charge() {
		// Each beat-timed call grows the cube by 0.166 on every axis.
		iceCube.transform.localScale = new Vector3(iceCube.transform.localScale.x + .166f, iceCube.transform.localScale.y + .166f, iceCube.transform.localScale.z + .166f);
	}



	// needs the following attributes: projectile, bulletCount, spreadAngle, clockwise, fireDelay
	public override void OnShootAction(ActionBlueprint action) {
		if (!IsAlive() || IsDying() || IsOffScreen() || firingSequence || isWindingDown) {
			return;
		}
		// A charge action spawns a still "bulletO" cube at the boss and grows it until
		// ShootChargedBullet fires it.
		if (action.element.GetAttribute("charge") == "true") {
			actionState = CHARGING;
			mySprite.PlayAnim("spawn");

            RecyclableBehavior recyclableIceCube = Recycler.RecyclePrefab("bulletO");
            // Transform from cube to movable
            iceCube = recyclableIceCube.GetComponent<ProjectileBehavior>();
			// If unable convert from recyclable to ProjectileBehavior, return
			if (iceCube == null) {
				return;
			}

			iceCube.enemyGroup = true;

			// Transform
			Transform iceCubeTransform = iceCube.transform;
			iceCubeTransform.localPosition = myTransform.position;

			iceCube.speed = 0;

			iceCubeTransform.localEulerAngles = new Vector3(0, 180, 0);

			// Scale is set after Revive, so each recycled cube starts charging at size one.
			iceCube.Revive();

			iceCubeTransform.localScale = Vector3.one;

			// Both delays scale with SongManager.GetBeatsPerSecond(). If it returns 2, Charge runs
			// every 2 seconds from 0 and the shot comes at 8, so the cube grows about four or five
			// times.
			Invoke("ShootChargedBullet", SongManager.GetBeatsPerSecond() * 4);
			InvokeRepeating("Charge", 0.0f, SongManager.GetBeatsPerSecond());

			return;
		}
		actionState = SHOOTING;
		mySprite.PlayAnim("shoot");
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

		float beatDelay = Convert.ToSingle(delayPerBeat) / SongManager.GetBeatsPerSecond();
		float fireTime = int.Parse(bulletCount) * beatDelay;
		curSequence = new FrostFiringSequence();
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
		// While unbound, the sequence angle is replaced with the heading plus 180, so it fires
		// behind the boss; heading straight along +z gives 180.
		if (reversed) {
			Vector2 targetDir = new Vector2(velocity.x, velocity.z);
			float angle = targetDir.x > 0 ? Vector2.Angle(Vector2.up, targetDir) : -Vector2.Angle(Vector2.up, targetDir);

			curSequence.SetAngle(angle + 180);
		}
		firingSequence = true;
	}

	public override void OnSpawnAction(ActionBlueprint action) {
		if (!IsAlive() || IsDying() || IsOffScreen() || isWindingDown) {
			return;
		}
		actionState = SPAWNING;
		// Spawns one "enemyB_3" and plays the spawn animation.
		SpawnEnemies("enemyB_3", 1);
		mySprite.PlayAnim("spawn");
	}

    public override void AnimCompleted() {
		// Replaying the spawn animation while charging keeps it looping until ShootChargedBullet
		// changes the state.
		if (actionState == CHARGING) {
			mySprite.PlayAnim("spawn");
		} else {
			base.AnimCompleted();
		}
	}
}
