using UnityEngine;

/// <summary>
/// Heals the player by its recover amount, or all the way when it gives a life.
/// </summary>
public class HealthPickupBehavior : PickupBehavior
{
	public int recoverAmount = 3;
	public bool givesLife;

	public void GiveLife(bool life)
	{
		givesLife = life;
	}

	public void SetRecoverAmount(int amount)
	{
		recoverAmount = amount;
	}

	protected override void Collect(PlayerBehavior player)
	{
		player.Heal(givesLife ? player.maxHealth : recoverAmount);
	}
}
