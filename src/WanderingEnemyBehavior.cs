using UnityEngine;

/// <summary>
/// Drifts forward along its heading and turns on each move action: by a random angle, or, in a
/// train, by the angle its group gave all its members. It turns back in at the edges of the
/// screen; leaving, it heads for the nearer side.
/// </summary>
public class WanderingEnemyBehavior : EnemyBehavior
{
	public float speed = 80.0f;
	public float maxTurn = 90.0f;

	private float trainTurnAngle;
	private bool hasTrainTurn;

	public override void OnRevived()
	{
		base.OnRevived();
		Setup();
		// Starts heading down the screen.
		moveAngle = 180.0f;
	}

	public override void FixedUpdate()
	{
		if (IsDying() || !IsAlive())
		{
			base.FixedUpdate();
			return;
		}
		Vector3 p = transform.position;
		if (IsLeaving())
		{
			moveAngle = p.x > TSGSystem.GetLeftCameraEdge() + TSGSystem.worldHalfWidth ? 90.0f : 270.0f;
		}
		else if (p.x < TSGSystem.GetLeftCameraEdge() || p.x > TSGSystem.GetRightCameraEdge() || p.z < TSGSystem.GetBottomCameraEdge())
		{
			// Back toward the middle of the screen.
			Vector3 toMiddle = new Vector3(TSGSystem.GetLeftCameraEdge() + TSGSystem.worldHalfWidth, p.y, TSGSystem.GetBottomCameraEdge() + TSGSystem.worldHalfHeight) - p;
			moveAngle = Mathf.Atan2(toMiddle.x, toMiddle.z) * Mathf.Rad2Deg;
		}
		float rad = moveAngle * Mathf.Deg2Rad;
		transform.position += new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad)) * speed * scaleRes * Time.fixedDeltaTime;
		base.FixedUpdate();
	}

	public void SetTurnAngleForTrain(float angle)
	{
		trainTurnAngle = angle;
		hasTrainTurn = true;
	}

	public override void OnMoveAction(ActionBlueprint action)
	{
		if (IsDying() || IsLeaving())
		{
			return;
		}
		if (hasTrainTurn)
		{
			moveAngle = trainTurnAngle;
			hasTrainTurn = false;
		}
		else
		{
			moveAngle += Random.Range(-maxTurn, maxTurn);
		}
		lastMovePosition = transform.position;
		float rad = moveAngle * Mathf.Deg2Rad;
		targetPosition = lastMovePosition + new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad)) * speed * scaleRes;
		moveDuration = 1.0f;
		base.OnMoveAction(action);
	}
}
