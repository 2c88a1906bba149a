using UnityEngine;

/// <summary>
/// Lightning: a fast shot that, on hurting an enemy, jumps on to the nearest living enemy it has
/// not yet struck, until it runs out of links or of its LIFETIME, which the gun sets to the shot's
/// duration, or hits a boss's limb.
/// </summary>
public class ChainingBulletBehavior : ProjectileBehavior
{
	public float LIFETIME = 1.0f;
	public int maxLinks = 3;
	public float linkRange = 250.0f;

	private int links;
	private EnemyBehavior lastStruck;

	public override void OnRevived()
	{
		base.OnRevived();
		links = 0;
		lastStruck = null;
	}

	public void Update()
	{
		if (IsAlive() && !IsDying() && Time.time - GetLastAliveTime() > LIFETIME)
		{
			Kill();
		}
	}

	public override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		if (!IsAlive() || IsDying() || enemyGroup)
		{
			return;
		}
		// A boss's limb takes the hit and ends the chain.
		BossBodyReference bossBodyRef = other.GetComponent<BossBodyReference>();
		if (bossBodyRef != null && bossBodyRef.limb != null && bossBodyRef.limb.alive)
		{
			bossBodyRef.limb.ReduceHealth(damage);
			StartDeath();
			return;
		}
		EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
		if (enemy == null || enemy == lastStruck || !enemy.IsAlive() || enemy.IsDying())
		{
			return;
		}
		enemy.ReduceHealth(damage);
		lastStruck = enemy;
		links++;

		EnemyBehavior next = null;
		float nearest = linkRange * scaleRes;
		foreach (EnemyBehavior candidate in Object.FindObjectsOfType(typeof(EnemyBehavior)))
		{
			float distance = Vector3.Distance(candidate.transform.position, transform.position);
			if (candidate != enemy && candidate.IsAlive() && !candidate.IsDying() && distance < nearest)
			{
				nearest = distance;
				next = candidate;
			}
		}
		if (next == null || links >= maxLinks)
		{
			StartDeath();
			return;
		}
		Vector3 toNext = next.transform.position - transform.position;
		transform.eulerAngles = new Vector3(0, Mathf.Atan2(toNext.x, toNext.z) * Mathf.Rad2Deg, 0);
	}
}
