using UnityEngine;

/// <summary>
/// Gives the player its weapon: a tier up when the player already holds it.
/// </summary>
public class WeaponPickupBehavior : PickupBehavior
{
	public string weaponName;

	protected override void Collect(PlayerBehavior player)
	{
		player.TakeWeapon(weaponName);
	}
}
