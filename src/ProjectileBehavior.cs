using UnityEngine;

/// <summary>
/// Base for every shot. A shot flies forward at its speed unless frozen, belongs to the enemies
/// or to the player (enemyGroup), and dies off screen or when its death animation ends. Hitting
/// is left to the kinds of shot; the base only lets a BulletShrinker it passes shrink it.
/// </summary>
public class ProjectileBehavior : EntityBehavior
{
	public float damage = 1.0f;
	public float speed = 400.0f;
	public bool enemyGroup;
	public bool pierce;
	public bool frozen;
	/// <summary>
	/// Set by the weapon before each shot; the revived shot is scaled by it once.
	/// </summary>
	public float editScale = 1.0f;

	private float defaultSpeed;
	private float defaultDamage;

	public override void Awake()
	{
		base.Awake();
		defaultSpeed = speed;
		defaultDamage = damage;
	}

	public override void OnRevived()
	{
		base.OnRevived();
		frozen = false;
		dying = false;
		transform.localScale = transform.localScale * editScale;
		// One prefab serves both sides, so the side decides the layer, its parts' too, and the
		// container.
		gameObject.layer = enemyGroup ? BulletGroundingManager.ENEMY_BULLET_LAYER : BulletGroundingManager.PLAYER_BULLET_LAYER;
		foreach (Transform part in transform)
		{
			part.gameObject.layer = gameObject.layer;
		}
		transform.parent = Recycler.parentContainers[gameObject.layer];
		if (mySprite != null)
		{
			mySprite.PlayAnim(enemyGroup ? "idle_enemy" : "idle_player");
		}
	}

	public override void OnKilled()
	{
		base.OnKilled();
		editScale = 1.0f;
		speed = defaultSpeed;
		damage = defaultDamage;
		frozen = false;
		dying = false;
	}

	public void FixedUpdate()
	{
		if (frozen || !IsAlive() || IsDying())
		{
			return;
		}
		transform.Translate(0.0f, 0.0f, speed * Time.fixedDeltaTime * scaleRes);
		if (IsOffScreen())
		{
			Kill();
		}
	}

	public void Freeze(bool freeze)
	{
		frozen = freeze;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!IsAlive() || IsDying())
		{
			return;
		}
		BulletShrinker shrinker = other.GetComponent<BulletShrinker>();
		if (shrinker != null && shrinker.ShouldShrinkBullet(this))
		{
			transform.localScale = transform.localScale * shrinker.GetShrinkFactor();
		}
	}

	public override void ReduceHealth(float amount)
	{
		base.ReduceHealth(amount);
		if (health <= 0 && !IsDying())
		{
			StartDeath();
		}
	}

	public override void StartDeath()
	{
		if (mySprite == null)
		{
			Kill();
			return;
		}
		base.StartDeath();
	}

	public override void AnimCompleted()
	{
		if (IsDying() && IsAlive())
		{
			Kill();
		}
	}
}
