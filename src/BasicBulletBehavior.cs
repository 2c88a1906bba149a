using UnityEngine;

/// <summary>
/// A plain shot: it hurts the first thing of the other side it touches (the player, an enemy, an
/// obstacle or a boss's limb) and dies there, unless it pierces.
/// </summary>
public class BasicBulletBehavior : ProjectileBehavior
{
	public override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		if (!IsAlive() || IsDying() || frozen)
		{
			return;
		}

		if (enemyGroup)
		{
			PlayerBehavior player = other.GetComponent<PlayerBehavior>();
			if (player != null && player.IsAlive() && !player.IsDying())
			{
				player.ReduceHealth(damage, tag);
				Hit();
			}
			return;
		}

		EnemyBehavior enemy = other.GetComponent<EnemyBehavior>();
		if (enemy != null && enemy.IsAlive() && !enemy.IsDying())
		{
			enemy.ReduceHealth(damage);
			Hit();
			return;
		}

		ObstacleBehavior obstacle = other.GetComponent<ObstacleBehavior>();
		if (obstacle != null && obstacle.IsAlive() && !obstacle.IsDying())
		{
			obstacle.ReduceHealth(damage);
			Hit();
			return;
		}

		BossBodyReference bossBodyRef = other.GetComponent<BossBodyReference>();
		if (bossBodyRef != null && bossBodyRef.limb != null && bossBodyRef.limb.alive)
		{
			bossBodyRef.limb.ReduceHealth(damage);
			Hit();
		}
	}

	private void Hit()
	{
		if (!pierce)
		{
			StartDeath();
		}
	}
}
