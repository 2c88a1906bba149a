/*
 * Moves an enemy in short darts: each move action picks a random heading, steered away from
 * whichever screen edges it is near, and sets a target whose distance grows with the action's beat
 * duration. FixedUpdate slides the enemy toward that target over the action's length in seconds
 * and snaps the result to whole units. Shoot actions place it on its target and fire one
 * projectile toward the player. Exit replaces the target with a point just past the nearer side
 * edge, which FixedUpdate then closes in on step by step.
 */
using UnityEngine;

public class DartingEnemyBehavior : EnemyBehavior
{
	public enum EnemyState {
		Move,
		Shoot,
		Idle
	}
	
	/// <summary>
	/// World units covered per beat of dart duration, so a 2-beat dart spans 100 units before
	/// scaleRes is applied.
	/// </summary>
	public const float BEAT_DART_DISTANCE = 50;
	
	/// <summary>
	/// Static, so every darting enemy shares one padding value.
	/// </summary>
	protected static float edgePadding=120;			// near edge of the screen enough to force a direction change
	protected EnemyState state;
	
	/// <summary>
	/// Length of the current dart, recomputed on every move action.
	/// </summary>
	public float curDartDistance = 0;
	
	private Transform myTransform;
	
	public override void Awake () {
		base.Awake();
		myTransform = transform;
	}

	public override void FixedUpdate () {
		if(IsDying()) return;
		
		// Each step covers one 25th of the remaining x/z gap, so the exit point is approached
		// geometrically: 250 units away moves 10, then 9.6, and so on.
		if( IsLeaving() ) {
			Vector3 pos = myTransform.position;
			myTransform.Translate( 
					(targetPosition.x - pos.x)/25f, 
					0, 
					(targetPosition.z - pos.z)/25f );
		}
		
		if( state == EnemyState.Move ) {
			// Fraction of moveDuration elapsed since the dart began; a zero duration keeps the
			// factor at 0. Vector3.Lerp clamps its factor, so once the time runs out the position
			// rests on targetPosition.
			float interpolant = moveDuration != 0.0f ? (Time.time - lastMoveStateUpdateTime) / moveDuration : 0.0f;
			Vector3 pos = Vector3.Lerp(
					lastMovePosition + interpolant * (targetPosition - lastMovePosition),
					targetPosition, interpolant);
			// Casting to int drops the fraction toward zero, keeping the enemy on whole-unit
			// coordinates.
			pos.x = (int)pos.x;
			pos.y = (int)pos.y;
			pos.z = (int)pos.z;
			myTransform.position = pos;
		}
		
		base.FixedUpdate();
	}

	public override void OnRevived() {
		base.OnRevived();
		Setup();
	}
	
	/// <summary>
	/// Returns to Move so a revived enemy resumes darting rather than holding a stale Shoot state.
	/// </summary>
	protected override void Setup() {
		base.Setup();
		state = EnemyState.Move;
	}
	
	public override void Exit() {
		base.Exit();
		
		// Right of the screen's centre (left edge plus half width) exits right, otherwise left,
		// one sprite width past the edge; the move then runs for 2 seconds.
		if( myTransform.position.x > TSGSystem.GetLeftCameraEdge() + TSGSystem.worldHalfWidth ) {
			targetPosition = new Vector3(
					TSGSystem.GetRightCameraEdge() + mySprite.width, 
					myTransform.position.y, 
					myTransform.position.z );
		} else {
			targetPosition = new Vector3(
					TSGSystem.GetLeftCameraEdge() - mySprite.width, 
					myTransform.position.y, 
					myTransform.position.z );
		}
		lastMovePosition = myTransform.position;
		lastMoveStateUpdateTime = Time.time;
		moveDuration = 2;
	}
	
	public override void OnMoveAction(ActionBlueprint action) {
		if(IsDying() || IsLeaving()) return;
		
		// Starting from the previous target and snapping there means an unfinished dart leaves no
		// gap or drift.
		lastMovePosition = targetPosition;
		myTransform.position = lastMovePosition;

		// tells which quadrant to go towards next (outside all borders behavior)
		bool beyondLeft = lastMovePosition.x < TSGSystem.GetLeftCameraEdge()+edgePadding;
		bool beyondRight = lastMovePosition.x > TSGSystem.GetRightCameraEdge()-edgePadding;
		bool beyondTop = lastMovePosition.z > TSGSystem.GetTopCameraEdge()-edgePadding;
		bool beyondBottom = lastMovePosition.z < TSGSystem.GetBottomCameraEdge()+edgePadding;
		
		// Angles run clockwise from +z, since x uses sine and z cosine: 0 is up, 90 right, 180
		// down. Near the left edge the range is 22.5–157.5 (rightward), narrowed to 22.5–67.5 near
		// bottom-left or 112.5–157.5 near top-left; the right edge mirrors this.
		float minAngle, maxAngle;
			if(beyondLeft) {		// outside left border
			minAngle = beyondTop ? 112.5f : 22.5f;
			maxAngle = beyondBottom ? 67.5f : 157.5f;
		} else if(beyondRight) {	// outside right border
			minAngle = beyondBottom ? 292.5f : 202.5f;
			maxAngle = beyondTop ? 247.5f : 337.5f;
		} else if(beyondTop) {		// outside top border
			minAngle = 112.5f;
			maxAngle = 247.5f;
		} else if(beyondBottom) {		// outside bottom border
			// Upward headings wrap past 360, so one of two wedges is picked with equal chance
			// instead of one range.
			if( Random.value > 0.5 ) {
				minAngle = 292.5f;
				maxAngle = 360;
			} else {
				minAngle = 0;
				maxAngle = 67.5f;
			}
		} else {	// within screen area
			minAngle = 0;
			maxAngle = 360;
		}
		
		float targetAngle = minAngle + Random.value*(maxAngle-minAngle);
		float dartDuration = System.Convert.ToSingle(action.element.GetAttribute("duration"));
		// The dart lasts the action's beat count in seconds, so it finishes as the next action
		// arrives.
		moveDuration = SongManager.ToSeconds(0, dartDuration);
		curDartDistance = dartDuration*BEAT_DART_DISTANCE;
		
		targetPosition.x = lastMovePosition.x + Mathf.Sin(targetAngle * Mathf.Deg2Rad) * curDartDistance * scaleRes;
		targetPosition.y = lastMovePosition.y;
		targetPosition.z = lastMovePosition.z + Mathf.Cos(targetAngle * Mathf.Deg2Rad) * curDartDistance * scaleRes;
		state = EnemyState.Move;
		
		base.OnMoveAction(action);
	}
	
	public override void OnShootAction(ActionBlueprint action) {
		myTransform.localPosition = targetPosition;
		
		// A player exactly on the enemy gives no direction, so a fixed 180 is used.
		if(TSGSystem.player.transform.position == myTransform.position) {
			FireProjectile(action, 180);
		} else {
			Vector3 playerPos = Vector3.Normalize(TSGSystem.player.transform.position - myTransform.position);
			Vector2 fireDirection = new Vector2(playerPos.x, playerPos.z);
			
			// Vector2.Angle is unsigned (0–180), so the sign comes from x: a player straight right
			// gives 90, straight left gives -90.
			if(fireDirection.x > 0) {
				FireProjectile(action, Vector2.Angle(Vector2.up,fireDirection));
			} else {
				FireProjectile(action, -Vector2.Angle(Vector2.up,fireDirection));
			}
		}
		
		// Only in Individual group mode does it stop darting, because FixedUpdate interpolates
		// only in Move.
		if( ((EnemyGroup)parentGroup).GetGroupMoveType() == EnemyGroup.MoveType.Individual )
			state = EnemyState.Shoot;
	}
}
