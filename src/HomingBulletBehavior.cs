using UnityEngine;

/// <summary>
/// A seeking shot. Until it has a target it flies straight; then it takes the nearest living
/// target of the other side within its lock collider's reach and turns toward it each step. It is
/// hit and hits through its child collider (childCollide, tagged bulletEColi, with a
/// HomingBulletCollide), so other scripts reach it through that child.
/// </summary>
public class HomingBulletBehavior : BasicBulletBehavior
{
	public EntityBehavior target;
	public bool targetAcquired;
	public SphereCollider lockCollide;
	public Collider childCollide;
	/// <summary>
	/// Degrees a second it may turn toward its target.
	/// </summary>
	public float turnRate = 180.0f;

	public override void OnRevived()
	{
		base.OnRevived();
		target = null;
		targetAcquired = false;
	}

	public new void FixedUpdate()
	{
		if (frozen || !IsAlive() || IsDying())
		{
			return;
		}
		if (target != null && (!target.IsAlive() || target.IsDying()))
		{
			target = null;
			targetAcquired = false;
		}
		if (!targetAcquired)
		{
			AcquireTarget();
		}
		if (target != null)
		{
			Vector3 toTarget = target.transform.position - transform.position;
			float wanted = Mathf.Atan2(toTarget.x, toTarget.z) * Mathf.Rad2Deg;
			float current = transform.eulerAngles.y;
			float turn = Mathf.Clamp(Mathf.DeltaAngle(current, wanted), -turnRate * Time.fixedDeltaTime, turnRate * Time.fixedDeltaTime);
			transform.eulerAngles = new Vector3(0, current + turn, 0);
		}
		base.FixedUpdate();
	}

	private void AcquireTarget()
	{
		if (enemyGroup)
		{
			PlayerBehavior player = TSGSystem.player;
			if (player != null && Vector3.Distance(player.transform.position, transform.position) <= LockRange())
			{
				target = player;
			}
		}
		else
		{
			float nearest = LockRange();
			foreach (EnemyBehavior enemy in Object.FindObjectsOfType(typeof(EnemyBehavior)))
			{
				float distance = Vector3.Distance(enemy.transform.position, transform.position);
				if (enemy.IsAlive() && !enemy.IsDying() && distance <= nearest)
				{
					nearest = distance;
					target = enemy;
				}
			}
		}
		targetAcquired = target != null;
	}

	private float LockRange()
	{
		return lockCollide.radius * lockCollide.transform.lossyScale.x;
	}

	/// <summary>
	/// What the child collider touched.
	/// </summary>
	public void OnChildTrigger(Collider other)
	{
		OnTriggerEnter(other);
	}
}
