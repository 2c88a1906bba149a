using UnityEngine;

/// <summary>
/// Hands the player the single-use item of its name, which starts working at once.
/// </summary>
public class SingleUsePickupBehavior : PickupBehavior
{
	public string itemName;

	protected override void Collect(PlayerBehavior player)
	{
		foreach (SingleUseBehavior item in player.GetComponents<SingleUseBehavior>())
		{
			if (item.behaviorName == itemName)
			{
				item.OnPickedUp();
			}
		}
	}
}
