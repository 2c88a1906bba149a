/*
 * Drives an enemy that swoops from near the top of the screen to past its bottom, heading for a
 * randomly chosen side edge. OnMoveAction sets the start, target and duration, and FixedUpdate
 * places the enemy along an eased path between them using the shared fields lastMovePosition,
 * targetPosition, moveDuration and lastMoveStateUpdateTime. Exit retargets the path off the nearer
 * side edge. OnShootAction aims only at a player well below the enemy.
 */
using UnityEngine;

public class SwoopingEnemyBehavior : EnemyBehavior {

    public enum EnemyState {Move, Shoot, Idle};

	protected static float edgePadding = 120f;
	public const float BEAT_DART_DISTANCE = 50;
	
	protected EnemyState state;
	public float curDartDistance = 0;
    /// <summary>
    /// Stays false until the first move action, so the first swoop keeps its given start instead of
    /// being lifted above the top edge.
    /// </summary>
    bool movedOnce;

    Transform myTransform;

	
	public override void Awake ()
	{
        base.Awake();
        // Cached here for FixedUpdate and the actions, so Awake must run before them.
        myTransform = transform;
	}
	
	public override void FixedUpdate ()
	{		
		if(IsDying())
		{
			return;
		}
        if (IsLeaving())
        {
            Vector3 thisPos = myTransform.position;
            // Each step covers a 25th of the remaining x and z gap, so the approach slows near the
            // target.
            myTransform.Translate((targetPosition.x - thisPos.x) / 25f, 0f, (targetPosition.z - thisPos.z) / 25f);
        }
        if (state == EnemyState.Move)
        {
            float percent = 0f;
            if (moveDuration != 0f)
            {
                // With a zero duration, percent stays 0 and the enemy holds at lastMovePosition.
                percent = (Time.time - lastMoveStateUpdateTime) / moveDuration;
            }
            // Works out to start + (target - start) * (2p - p²), an ease-out: at p = 0.5 the enemy
            // is 75% of the way.
            Vector3 predicted = Vector3.Lerp(lastMovePosition + percent * (targetPosition - lastMovePosition), targetPosition, percent);
            // Truncates toward zero to whole units.
            predicted.x = (int)predicted.x;
            predicted.y = (int)predicted.y;
            predicted.z = (int)predicted.z;
            myTransform.position = predicted;
        }

		base.FixedUpdate();
	}
	
	public override void OnRevived ()
	{
		base.OnRevived();
		Setup();
	}
	
	public override void OnKilled ()
	{	
		base.OnKilled();
	}
	
	protected override void Setup ()
	{
        base.Setup();
	}

    public override void Exit()
    {
        base.Exit();
        float leftEdge = TSGSystem.GetLeftCameraEdge();
        // Right of screen centre leaves by the right edge, else the left, offset by the sprite
        // width.
        if (myTransform.position.x > leftEdge + TSGSystem.worldHalfWidth)
        {
            targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() + mySprite.width, myTransform.position.y, myTransform.position.z);
        }
        else
        {
            targetPosition = new Vector3(leftEdge - mySprite.width, myTransform.position.y, myTransform.position.z);
        }
        
        lastMovePosition = myTransform.position;
        lastMoveStateUpdateTime = Time.time;
        moveDuration = 2f;
    }

    public override void OnMoveAction(ActionBlueprint action)
    {
        if (IsDying() || IsLeaving())
        {
            return;
        }

        // A later swoop starting below the top edge is lifted 150 above it, so it re-enters from
        // above.
        if (lastMovePosition.z < TSGSystem.GetTopCameraEdge() && movedOnce)
        {
            lastMovePosition.z = TSGSystem.GetTopCameraEdge() + 150f;
        }
        movedOnce = true;
        myTransform.position = lastMovePosition;
        moveDuration = SongManager.ToSeconds(4, 0f);
        if (Random.value > 0.5f)
        {
            targetPosition.x = TSGSystem.GetRightCameraEdge();
        }
        else
        {
            targetPosition.x = TSGSystem.GetLeftCameraEdge();
        }
        targetPosition.y = lastMovePosition.y;
        targetPosition.z = TSGSystem.GetBottomCameraEdge() - 350f;  
		state = EnemyState.Move;
        base.OnMoveAction(action);
    }

    public override void OnShootAction(ActionBlueprint action)
    {
        // Fires only when the player is over 100 units lower in z.
        if(TSGSystem.player.transform.position.z + 100 >= myTransform.position.z)
        {
            return;
        }
        if (TSGSystem.player.transform.position == myTransform.position)
        {
            FireProjectile(action, 180);
            return;
        }
        Vector3 dir = Vector3.Normalize(TSGSystem.player.transform.position - myTransform.position);
        Vector2 coorDir = new Vector2(dir.x, dir.z);
        // The angle runs from +z in the x-z plane, signed by side: dir (0.71, -0.71) gives 135.
        FireProjectile(action, coorDir.x > 0f ? Vector2.Angle(Vector2.up, coorDir) : -Vector2.Angle(Vector2.up, coorDir));
    }
}
