using UnityEngine;

/// <summary>
/// What the pickups share: each drifts down the screen and is collected when the player touches
/// it, with the level's pickup sound on the next beat.
/// </summary>
public abstract class PickupBehavior : EntityBehavior
{
	public float fallSpeed = 80.0f;

	public void FixedUpdate()
	{
		if (!IsAlive())
		{
			return;
		}
		transform.position += new Vector3(0.0f, 0.0f, -fallSpeed * Time.fixedDeltaTime * scaleRes);
		if (IsOffScreen() && transform.position.z < TSGSystem.GetBottomCameraEdge())
		{
			Kill();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		PlayerBehavior player = other.GetComponent<PlayerBehavior>();
		if (player == null || !IsAlive() || !player.IsAlive() || player.IsDying())
		{
			return;
		}
		if (PickupSoundManager.GetPickupSound() != null)
		{
			SongManager.QueueSoundEffect(PickupSoundManager.GetPickupSound());
		}
		Debug.Log("The player picked up " + tag);
		Collect(player);
		Kill();
	}

	protected abstract void Collect(PlayerBehavior player);
}
