using UnityEngine;

/// <summary>
/// One timed leg of a movement path, from position to targetPosition.
/// </summary>
public class MovementPathNode
{
    //when to move to the next set of path nodes, if time elapsed is greater
    public float moveStartTime;
    //would be over however long
    public float moveDuration;
    //positions that you want do define the curve/line for this to run on
    public Vector3 position;
    public Vector3 targetPosition;
    //angle to be rotated in case we want to move in a circle or in the reverse direction
    public float moveAngle;

    public MovementPathNode(float moveStartTime, float moveDuration, Vector3 position, Vector3 targetPosition, float moveAngle)
    {
        this.moveStartTime = moveStartTime;
        this.moveDuration = moveDuration;
        this.position = position;
        this.targetPosition = targetPosition;
        this.moveAngle = moveAngle;
    }
}
