/*
 * A piercing projectile that captures bullets, swirls them around itself and flings them out in a
 * fan when it bursts. CollectBullet freezes each bullet, moves it to the deathball layer and
 * stores it, up to absorbCap. FixedUpdate moves the vortex and pushes each stored bullet along a
 * pull plus a sideways turn. Explode hands every stored bullet to the vortex's side and spreads
 * them over 180 degrees, while OnHitBulletBorder kills them instead. Both empty the store and
 * start the vortex's death.
 */
using UnityEngine;

public class VortexBehavior : ProjectileBehavior {
	public ProjectileBehavior[] collectedBullets;
	public int absorbCap = 10;
	private int numBullets;
	public const float LIFETIME = 5.0f;
	private int defAbsorbCap;

	public override void Awake() {
		pierce = true;
		defAbsorbCap = absorbCap;
		// The store is sized from absorbCap at this moment; CollectBullet never writes past
		// absorbCap entries.
		collectedBullets = new ProjectileBehavior[absorbCap];
		base.Awake();
	}

	public override void OnRevived() {
		// Each life gets a fresh, empty store.
		collectedBullets = new ProjectileBehavior[absorbCap];
		numBullets = 0;
		base.OnRevived();
	}

	public override void OnKilled() {
		// Restoring the default cap on kill means a changed absorbCap lasts one life; the next
		// revival sizes the store from it.
		absorbCap = defAbsorbCap;
		base.OnKilled();
	}

	void FixedUpdate() {
		if (IsAlive() && !IsDying()) {
			transform.Translate(0.0f, 0.0f, speed * Time.fixedDeltaTime * scaleRes);
		}
		// Pull points toward the vortex for an enemy vortex and away for a player one.
		for (int i = 0; i < numBullets; ++i) {
			Transform bulletTran = collectedBullets[i].transform;
			if (bulletTran != null) {
				Vector3 pull;
				if (enemyGroup) {
					pull = transform.position - bulletTran.position;
				} else {
					pull = bulletTran.position - transform.position;
				}
				pull.y = 0;
				pull.Normalize();
				// perp is the flat pull turned 90 degrees about the vertical, which gives the
				// swirl; each move is 1.5 parts pull to 1 part turn.
				Vector3 perp = new Vector3(pull.z, 0, -pull.x);
				bulletTran.Translate((pull * 1.5f + perp) * Time.deltaTime * 300 * scaleRes);
			}
		}
	}

	public void CollectBullet(ProjectileBehavior bullet) {
		if (numBullets < absorbCap) {
			collectedBullets[numBullets] = bullet;
			bullet.gameObject.layer = BulletGroundingManager.DEATHBALL_BULLET_LAYER;
			++numBullets;
			bullet.Freeze(true);
		}
	}

	public void HideBullet(ProjectileBehavior bullet) {
		for (int i = 0; i < numBullets; ++i) {
			if (bullet == collectedBullets[i]) {
				bullet.mySprite.hidden = true;
				break;
			}
		}
	}

	public void Explode() {
		float offset = 0.0f;
		if (numBullets > 0) {
			if (enemyGroup) {
				// Integer division: with 4 bullets the offset is 112 for an enemy vortex, giving
				// angles 112, 157, 202, 247, and -68 for a player one, giving -68, -23, 22, 67.
				offset = 90 + 90 / numBullets;
			} else {
				offset = -90 + 90 / numBullets;
			}
		}
		for (int i = 0; i < numBullets; ++i) {
			if (collectedBullets[i] == null) {
				continue;
			}
			// Bullets tagged bulletE are handled as homing shots, whose lock and child colliders
			// also change layer.
			if (collectedBullets[i].tag != "bulletE") {
				ProjectileBehavior curBullet = collectedBullets[i];
				curBullet.Freeze(false);
				// Alive and dying are reset directly so a captured bullet flies again.
				curBullet.dying = false;
				curBullet.alive = true;
				if (enemyGroup) {
					curBullet.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
					curBullet.mySprite.PlayAnim("idle_enemy");
					curBullet.enemyGroup = true;
				} else {
					curBullet.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
					curBullet.mySprite.PlayAnim("idle_player");
					curBullet.enemyGroup = false;
				}
				// Moves the bullet to the vortex's spot but keeps the bullet's own height.
				curBullet.transform.position = new Vector3(transform.position.x, curBullet.transform.position.y, transform.position.z);
				Quaternion angle = curBullet.transform.rotation;
				angle.eulerAngles = new Vector3(0, 180.0f / numBullets * i + offset, 0);
				curBullet.transform.rotation = angle;
			} else {
				HomingBulletBehavior curBullet = collectedBullets[i].GetComponent<HomingBulletBehavior>();
				curBullet.targetAcquired = false;
				curBullet.target = null;
				curBullet.Freeze(false);
				curBullet.dying = false;
				curBullet.alive = true;
				if (enemyGroup) {
					curBullet.lockCollide.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
					curBullet.childCollide.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
					curBullet.gameObject.layer = BulletGroundingManager.ENEMY_BULLET_LAYER;
					curBullet.mySprite.PlayAnim("idle_enemy");
					curBullet.enemyGroup = true;
				} else {
					curBullet.lockCollide.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
					curBullet.childCollide.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
					curBullet.gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
					curBullet.mySprite.PlayAnim("idle_player");
					curBullet.enemyGroup = false;
				}
				curBullet.transform.position = new Vector3(transform.position.x, curBullet.transform.position.y, transform.position.z);
				Quaternion angle = curBullet.transform.rotation;
				angle.eulerAngles = new Vector3(0, 180.0f / numBullets * i + offset, 0);
				curBullet.transform.rotation = angle;
			}
		}
		collectedBullets = new ProjectileBehavior[absorbCap];
		numBullets = 0;
		if (IsAlive() && !IsDying()) {
			StartDeath();
		}
	}

	public void OnHitBulletBorder() {
		// Walks the whole store array rather than only the first numBullets entries, skipping
		// empty slots.
		for (int i = 0; i < collectedBullets.Length; ++i) {
			if (collectedBullets[i] == null) {
				continue;
			}
			ProjectileBehavior curBullet = collectedBullets[i].GetComponent<ProjectileBehavior>();
			if (curBullet.IsAlive()) {
				curBullet.Kill();
			}
		}
		collectedBullets = new ProjectileBehavior[absorbCap];
		numBullets = 0;
		StartDeath();
	}
}
