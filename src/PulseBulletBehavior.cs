/*
 * An expanding, fading pulse that turns weaker opposing shots around and damages whatever it
 * reaches. Update ages it by the time since GetLastAliveTime() over lifetime seconds. Alpha, scale
 * and damage all follow percentLife, and FixedUpdate reads the same percentLife to slow the pulse
 * down. OnTriggerEnter splits on enemyGroup. Shots from the other side that are ahead of the pulse
 * and no stronger than it are reflected and handed to its side; anything else it meets takes
 * damage. OnKilled restores the default lifetime and scale, so a recycled pulse starts from them.
 */
using UnityEngine;

public class PulseBulletBehavior : ProjectileBehavior {
	public const float defLifetime = .75f;
	public const float defMaxScale = 2.0f;
	public float lifetime = defLifetime;
	public float maxScale = defMaxScale;
	private float baseDamage;
	private float curSpeed;
	private float percentLife;

	public override void Awake() {
		base.Awake();
		pierce = true;
		// Update rebuilds damage from this captured value every frame, so any other change to
		// damage lasts at most one frame.
		baseDamage = damage;
		curSpeed = speed;
		// The pulse starts invisible and grows as Update scales it.
		transform.localScale = Vector3.zero;
	}

	public override void OnKilled() {
		base.OnKilled();
		lifetime = defLifetime;
		maxScale = defMaxScale;
	}
	
	// Update is called once per frame
	public void Update () {
		// Once lifetime has passed, the pulse shrinks to nothing and is killed.
		if (Time.time - GetLastAliveTime() > lifetime) {
			transform.localScale = Vector3.zero;
			Kill();
			return;
		}

		// Example with lifetime 0.75 at 0.375 s: percentLife 0.5, alpha 0.6, scale 0.75 * maxScale
		// * scaleRes, damage 0.75 * baseDamage.
		percentLife = (Time.time - GetLastAliveTime()) / lifetime;
		float newAlpha = 1 - percentLife;
		Color newColor = mySprite.color;
		// The added 0.1 keeps the pulse faintly visible as newAlpha reaches zero.
		newColor.a = newAlpha + 0.1f;
		mySprite.SetColor(newColor);
		float newScale = (1 - newAlpha * newAlpha) * maxScale * scaleRes;
		transform.localScale = new Vector3(newScale, newScale, newScale);
		damage = baseDamage * (1 - percentLife * percentLife);
	}

	void FixedUpdate() {
		// Speed falls linearly from speed to zero over the pulse's life, using the percentLife
		// last set by Update.
		curSpeed = speed * (1 - percentLife) * scaleRes;
		transform.Translate(0.0f, 0.0f, curSpeed * Time.fixedDeltaTime);
	}
	
	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		if (enemyGroup) {
			if (other.tag == "bulletEColi") {
				HomingBulletBehavior childHb = other.GetComponent<HomingBulletCollide>().hb;
				if (childHb != null && childHb.IsAlive() && !childHb.IsDying()) {
					if (!childHb.enemyGroup) {
						Vector3 relPos = childHb.transform.position - transform.position;
						// Only a shot in front of the pulse along its facing, whose damage does
						// not exceed the pulse's current (shrinking) damage, is turned around.
						if (Vector3.Dot(relPos, transform.forward) > 0 && childHb.damage <= damage) {
							// The reflected homing shot now chases the player.
							childHb.target = TSGSystem.player;
							childHb.transform.forward = Vector3.Reflect(childHb.transform.forward / 2.0f, transform.forward);
							childHb.enemyGroup = true;
							other.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
							childHb.mySprite.PlayAnim("idle_enemy");
							return;
						}
					}
				}
			} else {
				ProjectileBehavior childProj = other.GetComponent<ProjectileBehavior>();
				if (childProj != null && childProj.IsAlive() && !childProj.IsDying()) {
					if (!childProj.enemyGroup && !childProj.pierce) {
						Vector3 relPos = childProj.transform.position - transform.position;
						if (Vector3.Dot(relPos, transform.forward) > 0 && childProj.damage <= damage) {
							childProj.transform.forward = Vector3.Reflect(childProj.transform.forward / 2.0f, transform.forward);
							childProj.enemyGroup = true;
							other.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
							// Reparents the shot under the recycler container indexed by its new
							// layer, so its grouping matches its side.
							other.transform.parent = Recycler.parentContainers[other.gameObject.layer].transform;
							childProj.mySprite.PlayAnim("idle_enemy");
							return;
						}
					}
				}
			}
			
			// Reached only when no reflection above returned.
			PlayerBehavior player = other.GetComponent<PlayerBehavior>();
			if (player != null && player.IsAlive() && !player.IsDying()) {
				player.ReduceHealth(damage, tag);
			}
		} else {
			// A player-side pulse tries enemies first, then homing and plain enemy shots, then
			// obstacles, then boss limbs, and stops at the first match.
			EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
			if (enemy != null && !enemy.IsDying() && enemy.IsAlive()) {
				enemy.ReduceHealth(damage);
				return;
			}
			
			if (other.tag == "bulletEColi") {
				HomingBulletBehavior childHb = other.GetComponent<HomingBulletCollide>().hb;
				if (childHb != null && childHb.IsAlive() && !childHb.IsDying()) {
					if (childHb.enemyGroup) {
						Vector3 relPos = childHb.transform.position - transform.position;
						if (Vector3.Dot(relPos, transform.forward) > 0 && childHb.damage <= damage) {
							// The turned shot drops its target so it picks a new one for the
							// player side.
							childHb.targetAcquired = false;
							childHb.target = null;
							childHb.transform.forward = Vector3.Reflect(childHb.transform.forward / 2.0f, transform.forward);
							childHb.enemyGroup = false;
							other.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
							childHb.mySprite.PlayAnim("idle_player");
							return;
						}
					}
				}
			}
			
			ProjectileBehavior childProj = other.GetComponent<ProjectileBehavior>();
			if (childProj != null && childProj.IsAlive()  && !childProj.IsDying()) {
				if (childProj.enemyGroup && !childProj.pierce) {
					Vector3 relPos = childProj.transform.position - transform.position;
					// Unlike the enemy-side branch, an invincible shot is never turned here.
					if (Vector3.Dot(relPos, transform.forward) > 0 && childProj.damage <= damage && !childProj.IsInvincible()) {
						childProj.transform.forward = Vector3.Reflect(childProj.transform.forward / 2.0f, transform.forward);
						// Multiplier is 0.5 + (maxScale - current scale) * scaleRes. With maxScale
						// 2, scaleRes 1 and scale 0.5 it is 2.0; at full scale 2 it is 0.5, so an
						// early, small pulse returns shots faster.
						childProj.speed *= 0.5f + 1f * (maxScale - transform.localScale.x) * scaleRes;
						childProj.enemyGroup = false;
						other.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
						other.transform.parent = Recycler.parentContainers[other.gameObject.layer].transform;
						childProj.mySprite.PlayAnim("idle_player");
						return;
					}
				}
			}
			
			ObstacleBehavior obstacle = other.GetComponent<ObstacleBehavior>();
			if (obstacle != null && obstacle.IsAlive() && !obstacle.IsDying()) {
				obstacle.ReduceHealth(damage);
				return;
			} else {
				BossLimbBehavior bossLimb = null;
				// Boss limbs are reached through the BossBodyReference on the hit collider.
				BossBodyReference bossBodyRef = other.GetComponent<BossBodyReference>();
				if (bossBodyRef != null) {
					bossLimb = bossBodyRef.limb;
				}
				if (bossLimb != null && bossLimb.alive) {
					bossLimb.ReduceHealth(damage);
					return;
				}
			}	
		}
		base.OnTriggerEnter(other);
	}
}
