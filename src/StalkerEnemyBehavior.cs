using UnityEngine;

/// <summary>
/// Closes in on the player at its speed, and on each move action lunges faster for a beat.
/// Leaving, it heads back up off the screen.
/// </summary>
public class StalkerEnemyBehavior : EnemyBehavior
{
	public float speed = 90.0f;
	public float lungeSpeed = 220.0f;

	private float lungeUntil;

	public override void FixedUpdate()
	{
		if (IsDying() || !IsAlive())
		{
			base.FixedUpdate();
			return;
		}
		Vector3 to = IsLeaving()
			? new Vector3(0, 0, 1)
			: TSGSystem.player.transform.position - transform.position;
		to.y = 0;
		float curSpeed = Time.time < lungeUntil ? lungeSpeed : speed;
		if (to.magnitude > 1.0f)
		{
			transform.position += to.normalized * curSpeed * scaleRes * Time.fixedDeltaTime;
			moveAngle = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
		}
		base.FixedUpdate();
	}

	public override void OnMoveAction(ActionBlueprint action)
	{
		if (IsDying() || IsLeaving())
		{
			return;
		}
		lastMovePosition = transform.position;
		lungeUntil = Time.time + SongManager.ToSeconds(0, 1);
		base.OnMoveAction(action);
	}
}
