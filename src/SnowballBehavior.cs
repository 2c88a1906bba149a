/*
 * A piercing shot that grows and hits harder the longer it rolls. FixedUpdate raises currentScale
 * by scalePerSecond per second and derives damage from it. Update kills the shot after LIFETIME
 * seconds or beyond 1000 units from the main camera. An enemy that survives a hit, an obstacle or
 * a boss limb ends the shot, while an enemy it kills only shrinks it.
 */
using UnityEngine;

public class SnowballBehavior : ProjectileBehavior {

	public float damageToScale = 5.0f;
	public float scalePerSecond = 0.2f;
	public float reductionOnHit = 0.6f;
	public const float LIFETIME = 5.0f;

	private float currentScale = 0.1f;

	public override void Awake() {
		pierce = true;
		base.Awake();
	}

	public void Update () {
		if (Time.time - GetLastAliveTime() > LIFETIME || Vector3.Distance(transform.position, Camera.main.transform.position) > 1000) {
			currentScale = 0.1f;
			transform.localScale = new Vector3(0.1f, 1.0f, 0.1f);
			Kill();
		}
	}

	public override void OnRevived() {
		base.OnRevived();
		currentScale = 0.1f;
		transform.localScale = new Vector3(0.1f, 1.0f, 0.1f);
	}

	void FixedUpdate() {
		if (IsAlive() && !IsDying()) {
			float slide = scalePerSecond * Time.fixedDeltaTime;
			currentScale += slide;
			// Example: after 2 s from 0.1 at 0.2 per second, currentScale is 0.5 and damage is 2.5
			// with damageToScale 5.
			damage = currentScale * damageToScale;
			transform.localScale = new Vector3(currentScale, 1.0f, currentScale);
			transform.Translate(0.0f, 0.0f, speed * Time.fixedDeltaTime);
		}
	}

	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
		if (enemy != null && !enemy.IsDying() && enemy.IsAlive()) {
			// The shrink comes before the hit, but damage was set in the last FixedUpdate, so this
			// hit still uses the full value.
			currentScale = currentScale * reductionOnHit;
			enemy.ReduceHealth(damage);
			// If the enemy survives, the snowball resets and dies; if the enemy died, it rolls on
			// at 60% of its size.
			if (enemy.IsAlive() && IsAlive() && !enemy.IsDying()) {
				currentScale = 0.1f;
				transform.localScale = new Vector3(0.1f, 1.0f, 0.1f);
				StartDeath();
			}
			return;
		}

		ObstacleBehavior obstacle = other.GetComponent<ObstacleBehavior>();
		if (obstacle != null && obstacle.IsAlive() && !obstacle.IsDying()) {
			currentScale = 0.1f;
			transform.localScale = new Vector3(0.1f, 1.0f, 0.1f);
			obstacle.ReduceHealth(damage);
			StartDeath();
			return;
		} 

		// Here the boss limb is found through the collider's attached rigidbody.
		BossLimbBehavior bossLimb = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<BossLimbBehavior>() : null;
		if (bossLimb != null && bossLimb.alive) {
			bossLimb.ReduceHealth(damage);
			StartDeath();
			return;
		}
	}
}
