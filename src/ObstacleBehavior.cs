using UnityEngine;

/// <summary>
/// Scenery that comes down the screen with the world, takes shots until it breaks, hurts the
/// player it runs into, and goes once it has passed the bottom.
/// </summary>
public class ObstacleBehavior : EntityBehavior
{
	public float speed = 60.0f;
	public float damage = 1.0f;

	public void FixedUpdate()
	{
		if (!IsAlive() || IsDying())
		{
			return;
		}
		transform.position += new Vector3(0.0f, 0.0f, -speed * Time.fixedDeltaTime * scaleRes);
		if (transform.position.z + (mySprite != null ? mySprite.height : 0) < TSGSystem.GetBottomCameraEdge())
		{
			Kill();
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

	void OnTriggerEnter(Collider other)
	{
		PlayerBehavior player = other.GetComponent<PlayerBehavior>();
		if (player != null && IsAlive() && !IsDying() && player.IsAlive() && !player.IsDying())
		{
			player.ReduceHealth(damage, tag);
		}
	}

	public override void AnimCompleted()
	{
		if (IsDying() && IsAlive())
		{
			Kill();
		}
	}
}
