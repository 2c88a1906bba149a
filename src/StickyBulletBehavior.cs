/*
 * A projectile that sticks to a non-piercing shot of its own side, adds its damage to that shot
 * and rides along until the shot dies. Against an opposing non-piercing shot it trades blows.
 * Unstuck, it flies forward and hits enemies, obstacles, homing shots, the player or boss limbs,
 * depending on its side. OnKilled clears the stuck state so a recycled shot starts free.
 */
using UnityEngine;

public class StickyBulletBehavior : ProjectileBehavior {
	public const float LIFETIME = 5.0f;

	private bool stuck;
	private ProjectileBehavior stuckBullet;
	private Vector3 offset;

	public override void OnRevived() {
		base.OnRevived();
		// Each revival puts the shot on the sticky bullet layer.
		gameObject.layer = BulletGroundingManager.STICKY_BULLET_LAYER;
	}

	public override void OnKilled() {
		base.OnKilled();
		stuck = false;
		stuckBullet = null;
		offset = Vector3.zero;
	}

	void FixedUpdate() {
		if (!frozen && IsAlive() && !IsDying()) {
			if (stuck) {
				if (stuckBullet == null) {
					StartDeath();
				} else if (stuckBullet.IsDying() || !stuckBullet.alive) {
					StartDeath();
				} else {
					// Follows the carrier at the offset captured when it stuck.
					transform.position = stuckBullet.transform.position - offset;
					// The sprite follows the carrier's side if the carrier is turned, though
					// enemyGroup itself is not changed.
					if (!enemyGroup && stuckBullet.enemyGroup) {
						mySprite.PlayAnim("idle_enemy");
					} else if (enemyGroup && !stuckBullet.enemyGroup) {
						mySprite.PlayAnim("idle_player");
					}
				}
			} else {
				transform.Translate(0.0f, 0.0f, speed * Time.fixedDeltaTime * scaleRes);
			}
		}
	}

	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		// Once stuck, contacts only reach the base handler.
		if (!stuck) {
			EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
			if (enemy != null && enemy.IsAlive() && IsAlive() && !enemyGroup) {
				enemy.ReduceHealth(damage);
				StartDeath();
				return;
			}

			ProjectileBehavior bullet = other.GetComponent<ProjectileBehavior>();
			if (bullet != null && bullet.IsAlive() && !bullet.IsDying()) {
				if (!bullet.pierce && !pierce) {
					ProjectileBehavior otherBullet = other.GetComponent<ProjectileBehavior>();
					if (enemyGroup == otherBullet.enemyGroup) {
						stuckBullet = otherBullet;
						// Its damage is added once, e.g. a 5-damage carrier hit by a 3-damage
						// sticky shot now deals 8.
						stuckBullet.damage += damage;
						offset = stuckBullet.transform.position - transform.position;
						stuck = true;
						return;
					} else if (enemyGroup && !otherBullet.enemyGroup || !enemyGroup && otherBullet.enemyGroup) {
						// Example: 4 damage against 3 health kills the other shot and this one
						// survives; against 5 health the other takes 4 and this one dies.
						if (damage >= otherBullet.GetHealth()) {
							otherBullet.StartDeath();
						} else {
							otherBullet.ReduceHealth(damage);
							StartDeath();
						}
						return;
					}
				}
			}

			ObstacleBehavior obstacle = other.GetComponent<ObstacleBehavior>();
			if (obstacle != null && obstacle.IsAlive() && !obstacle.IsDying() && !enemyGroup) {
				obstacle.ReduceHealth(damage);
				StartDeath();
				return;
			}

			// Homing shots are hit whatever their side.
			if (other.tag == "bulletEColi") {
				HomingBulletBehavior childHb = other.GetComponent<HomingBulletCollide>().hb;
				if (childHb != null && childHb.IsAlive() && !childHb.IsDying()) {
					childHb.ReduceHealth(damage);
					if (IsAlive() && !IsDying()) {
						StartDeath();
					}
					return;
				}
			}

			PlayerBehavior player = other.GetComponent<PlayerBehavior>();
			if (player != null && player.IsAlive() && IsAlive() && enemyGroup) {
				player.ReduceHealth(damage, tag);
				StartDeath();
				return;
			}

			BossLimbBehavior bossLimb = null;
			BossBodyReference bossBodyRef = other.GetComponent<BossBodyReference>();
			if (bossBodyRef != null) {
				bossLimb = bossBodyRef.limb;
			}
			if (bossLimb != null && bossLimb.alive && !enemyGroup) {
				bossLimb.ReduceHealth(damage);
				StartDeath();
				return;
			}
		}
	}
}
