/*
 * Trigger on a child of a VortexBehavior that feeds it bullets to capture, doing nothing once the
 * vortex is dying. Homing shots are reached through HomingBulletCollide. Other projectiles are
 * captured unless they pierce, are invincible or are already frozen.
 */
using UnityEngine;

public class VortexAbsorb : MonoBehaviour {
	private VortexBehavior v;

	void Awake() {
		// Scales the capture area by heightScale once in Awake.
		transform.localScale = transform.localScale * TSGSystem.heightScale;
		v = transform.parent.gameObject.GetComponent<VortexBehavior>();
	}

	void OnTriggerEnter(Collider other) {
		if (!v.IsAlive() || v.IsDying()) {
			return;
		}
		if (other.tag == "bulletEColi") {
			HomingBulletBehavior hb = other.GetComponent<HomingBulletCollide>().hb;
			if (hb != null && hb.IsAlive() && !hb.IsDying() && !hb.frozen) {
				v.CollectBullet(hb);
				return;
			}
		}
		ProjectileBehavior proj = other.GetComponent<ProjectileBehavior>();
		if (proj != null && !proj.IsDying() && proj.IsAlive() && !proj.pierce && !proj.IsInvincible() && !proj.frozen) {
			v.CollectBullet(proj);
		}
	}
}
