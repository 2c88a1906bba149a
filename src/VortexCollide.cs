/*
 * Contact trigger on a child of a VortexBehavior that damages a target on the opposing side with
 * the vortex's damage and then makes the vortex explode. An enemy vortex reacts only to the
 * player. A player vortex tries enemies, then obstacles, then boss limbs reached through
 * BossBodyReference, and stops at the first match.
 */
using UnityEngine;

public class VortexCollide : MonoBehaviour {
	public VortexBehavior v;

	void Awake() {
		// Finds the vortex on the parent object once in Awake.
		v = transform.parent.gameObject.GetComponent<VortexBehavior>();
	}

	void OnTriggerEnter(Collider other) {
		if (!v.IsAlive() || v.IsDying()) {
			return;
		}
		if (v.enemyGroup) {
			PlayerBehavior player = other.GetComponent<PlayerBehavior>();
			if (player != null && player.IsAlive() && !player.IsDying()) {
				player.ReduceHealth(v.damage, v.gameObject.tag);
				v.Explode();
			}
		} else {
			EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
			if (enemy != null && enemy.IsAlive() && !enemy.IsDying()) {
				enemy.ReduceHealth(v.damage);
				v.Explode();
				return;
			} else {
				ObstacleBehavior obstacle = other.GetComponent<ObstacleBehavior>();
				if (obstacle != null && obstacle.IsAlive() && !obstacle.IsDying()) {
					obstacle.ReduceHealth(v.damage);
					v.Explode();
					return;
				} else {
					BossLimbBehavior bossLimb = null;
					BossBodyReference bossBodyRef = other.GetComponent<BossBodyReference>();
					if (bossBodyRef != null) {
						bossLimb = bossBodyRef.limb;
					}
					if (bossLimb != null && bossLimb.alive) {
						bossLimb.ReduceHealth(v.damage);
						v.Explode();
						return;
					}
				}
			}	
		}
	}
}
