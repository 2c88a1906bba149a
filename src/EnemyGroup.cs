/*
 * Spawns a recycled set of enemies of one type at a point, on a line or on a circle, and drives
 * them together from the group's own rhythm timer. Setup fixes the type, count, move type and
 * shape; OnRevived then builds the members, revives them and restarts the timer with OnAction as
 * its callback. Update refills dead members, or for a Train releases them one at a time, and sends
 * every member out at exitTime. Coordinated and Train groups share movement through movementPath,
 * which members feed through OnMemberMovementStateChanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Creates a group of objects to recycle. Adds recycled child-clones to a set of living members or a set of dead members.
/// </summary>
[RequireComponent(typeof(MusicBehavior))]
public class EnemyGroup : RecyclableGroup
{	
	public enum MoveType {Individual, Coordinated, Train};
	public static Dictionary<string, MoveType> moveTypeDict;
	protected MoveType groupMoveType;
	
	public enum SpawnShape {Point, VerticalLine, HorizontalLine, Circle};
	public static Dictionary<string, SpawnShape> spawnShapeDict;
	protected SpawnShape groupSpawnShape;
	
	public MusicBehavior musicBehavior;
	/// <summary>
	/// Coordinated groups keep one node at index 0 that is rewritten on every move; Train groups
	/// append a node per move. Cleared on each revive.
	/// </summary>
	public List<MovementPathNode> movementPath;
	public float staggerDuration;
	public string enemiesType;
	
	/// <summary>
	/// x becomes each member's local x and y its local z; members keep their own y height.
	/// </summary>
	public Vector2 spawnPoint;
	protected Vector3 relativeTargetPoint;
	
	private int spawnCounter;
	
	public int maxMemberCount;
	/// <summary>
	/// Revivals per second: 0.5 allows one every 2 seconds, and 0 gives an infinite gap, so no
	/// refill ever happens.
	/// </summary>
	public float refillRate;
	public bool refill;
	public bool leaving;
	public bool respawn;
	public bool cameo;
	public bool normal;
	
	public float exitTime = -1.0f;
	
	protected EnemyBehavior leader;
	
	
    //--------------------------------------------------
	// 			 INIT AND UPDATE FUNCTIONS
	//--------------------------------------------------
	public override void Awake () 
	{
		base.Awake();
		musicBehavior = GetComponent<MusicBehavior>();
		
		groupMoveType = MoveType.Individual;
		groupSpawnShape = SpawnShape.Point;
		
		movementPath = new List<MovementPathNode>();
	}
	
	/// <summary>
	/// Update - called every frame
	/// </summary>	
	public void Update () 
	{
		// Refills
		if(groupMoveType != MoveType.Train)
		{
			// If the group is full, do nothing
			// Handled on individual OnAction()'s by check for group maxMemberCount != living member count
			if(livingMembers.Count < maxMemberCount)
			{
				// Measured from lastAddedTime, which OnMemberRevived stamps on every revival, so
				// refills are spaced out.
				if(Time.time > lastAddedTime + 1f/refillRate) 
				{
					if(deadMembers.Count > 0) ReviveMember();
				}
			}
		}
		else
		{
            // Train: release the next dead member once staggerDuration beats have passed since the
            // last one, until maxMemberCount have been released.
            if (spawnCounter < maxMemberCount)
            {
                if (Time.time > lastAddedTime + SongManager.ToSeconds(0, staggerDuration))
                {
                    // Only the first member of the snapshot is taken; Revive updates spawnCounter
                    // and lastAddedTime through OnMemberRevived.
                    SetToList(deadMembers);
                    foreach (EnemyBehavior member in tempList)
                    {
                        deadMembers.Remove(member);
                        member.Revive();
                        member.musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[enemiesType], true);

                        break;
                    }
                }
            }
		}
		
		if(!leaving)
		{
			// Fires once: setting leaving stops this check and makes OnAction ignore later
			// actions, and Exit reaches only the members alive at that moment.
			if(exitTime != -1.0f)
			{
				if(Time.timeSinceLevelLoad > exitTime)
				{
					leaving = true;
					foreach( EnemyBehavior member in livingMembers)
					{
						member.Exit();
					}
				}
			}
		}
	}
	
	
  	//--------------------------------------------------
	// 			 FUNCTIONS FROM RECYCLABLEBEHABIOR
	//--------------------------------------------------
	public override void OnRevived ()
	{
		SongBlueprint song = SongManager.GetCurrentSong();
		leaving = false;
		exitTime = -1;
		leader = null;
		bool isFirst = true;

	int nextTrainStartTime = 0;
		
		for (int i = 0; i < maxMemberCount; i++)
		{
			EnemyBehavior obj = Recycler.RecyclePrefab(enemiesType) as EnemyBehavior;
			
			Transform objTransform = obj.transform;
			obj.SetRespawn(respawn);
			// cameo and normal are one-shot flags cleared after the first member, so one
			// SetCameo(true) marks a single member of the next spawn.
			if(cameo)
			{
				obj.SetCameo();
				cameo = false;
			}
			if(normal)
			{
				obj.SetNormal();
				normal = false;
			}

			// Spawn as single point
			if (groupSpawnShape == SpawnShape.Point || maxMemberCount == 1)
			{
				objTransform.localPosition = new Vector3(spawnPoint.x, objTransform.position.y, spawnPoint.y);
			}
			// Spawn as horizontal line
			else if (groupSpawnShape == SpawnShape.HorizontalLine)
			{
				// Members are centred on spawnPoint one sprite width apart: three members of width
				// 40 get x offsets of -40, 0 and 40.
				objTransform.localPosition = new Vector3(spawnPoint.x +  obj.mySprite.width* (i - (maxMemberCount - 1) * .5f) , objTransform.position.y, spawnPoint.y);
			}
			// Spawn as vertical line
			else if (groupSpawnShape == SpawnShape.VerticalLine)
			{
				objTransform.localPosition = new Vector3(spawnPoint.x, objTransform.position.y, spawnPoint.y +  obj.mySprite.height* (i - (maxMemberCount - 1) * .5f));
			}

			else
			{
				
				// Members sit on a circle of radius 100 at equal angles starting from +z: four
				// members get x,z offsets (0,100), (100,0), (0,-100) and (-100,0).
				float angleScale = (360f / maxMemberCount) * Mathf.Deg2Rad;
					float x = Mathf.Sin(angleScale * i);
					float z = Mathf.Cos(angleScale * i);
					objTransform.localPosition = new Vector3(spawnPoint.x + (100 * x), objTransform.position.y, spawnPoint.y + (100 * z));
			}
			
			// AddMember reparents the member under the group and reuses the coordinates just set
			// as its local offset.
			AddMember(obj);
			
			// Set first member to live members and set groupPathIndex
			if(isFirst && groupMoveType == MoveType.Coordinated) 
			{
				isFirst = false;
				obj.groupPathIndex = 1;
			}
			else
			{
				obj.groupPathIndex = 0;
			}
			
			// TRAIN - group path based movement parameters
			if(groupMoveType == MoveType.Train)
			{
				obj.trainStartTime = nextTrainStartTime;
				nextTrainStartTime++;
			}
		}

		// Clean up
		movementPath.Clear();
		spawnCounter = 0;
		SetToList(deadMembers);
		
		// A Train starts with one member and Update releases the rest; other groups revive every
		// member at once.
		if(groupMoveType == MoveType.Train)
		{
			ReviveMember();
		}
		else
		{
			SetToList(deadMembers);
			foreach (RecyclableBehavior member in tempList)
			{
				member.Revive();
			}
		}
		
		base.OnRevived();
		
		musicBehavior.ChangeBlueprint(song.enemyBehaviorMap[enemiesType], true);
		RhythmBehaviorBlueprint blueprint = musicBehavior.behaviorBlueprint;
		
		// Resets the rhythmtimer everytime the enemy group revives
		// Important for sounds
		musicBehavior.rhythmTimer.SetupAndStart(blueprint.actions, blueprint.totalMeasures, blueprint.totalBeats, OnAction, true, 0, true, true);
		
		// Reset the blueprint every time the group revives
		foreach (EnemyBehavior member in livingMembers)
		{
			member.musicBehavior.ChangeBlueprint(song.enemyBehaviorMap[enemiesType], true);
		}
	}
	
	// 	Called by RecyclableBehavior's OnRevive()
	public override void OnMemberRevived(RecyclableBehavior member)
	{
		base.OnMemberRevived(member);
		
		spawnCounter++;
	}
	
	// 	Called by RecyclableBehavior's OnKill()
	public override void OnMemberKilled(RecyclableBehavior member)
	{
		base.OnMemberKilled(member);

		// When the group is already dead the base call has only logged a warning, and nothing more
		// is done.
		if(!IsAlive())
		{
            return;
		}
		
		// Losing the last living member kills the whole group, which through OnKilled also kills
		// the remaining dead members and stops the music.
		if(livingMembers.Count == 0)
		{			
			Kill();
			return;
		}
		
		// We're dependent upon a path, recalculate based on enemy at the lead
		if(groupMoveType == MoveType.Coordinated && livingMembers.Count > 0)
		{
			foreach (EnemyBehavior livingMember in livingMembers)
			{
				leader = livingMember;
				break;
			}
		}
	}
	
	
	// Called by RecyclableBehavior's Kill()
	public override void OnKilled() 
	{		
		base.OnKilled();
		
		// Go silent
		musicBehavior.Stop();
	}
	
	//--------------------------------------------------
	//  FUNCTIONS
	//--------------------------------------------------
	public void OnAction(ActionBlueprint action)
	{
		if(leaving) return;
		
		string actionTarget = action.name;
		if (actionTarget == string.Empty) return;

		
		if(actionTarget == "move" && !action.stagger)
		{
			if(groupMoveType == MoveType.Individual)
			{
				foreach (EnemyBehavior member in livingMembers)
				{
					member.OnMoveAction(action);
				}
			}
			else if(groupMoveType == MoveType.Coordinated)
			{
				// Only one member is sent the move; the rest copy it through
				// OnMemberMovementStateChanged and movementPath[0].
				foreach (EnemyBehavior member in livingMembers)
				{
					member.OnMoveAction(action);
					break;
				}
			}
			else if(groupMoveType == MoveType.Train)
			{
				// Set TURN parameters for ALL members
				float angle = UnityEngine.Random.value * 360;
				// All wandering members get the same random turn angle so they turn as one, and
				// the method returns once they are handled.
				WanderingEnemyBehavior wander = null;
				foreach (EnemyBehavior member in livingMembers)
				{
					wander = member.GetComponent<WanderingEnemyBehavior>();
					// If moving BY turning
					if(wander != null)
					{
						wander.SetTurnAngleForTrain(angle);
						member.OnMoveAction(action);
					}
					
					// Cycle first member to last, then return
					else
					{
						// A member at or past the end of the recorded path is set to Count + 1 and
						// moved directly; only one such member is handled per action.
						if(member.groupPathIndex >= (movementPath.Count - 1))
						{
							member.groupPathIndex = movementPath.Count + 1;
							member.OnMoveAction(action);
							break;
						}
					}
				}
				if(wander != null) return;
				
				
				// q walks backwards from the path's end: the member at index Count - q gets a node
				// from its own position to the next node's position and angle, then moves up one.
				// With four nodes, index 2 heads for node 3, then index 1 for node 2, then index 0
				// for node 1, and the method returns when q passes the count. Working from the
				// back keeps a member just advanced to k from being matched again, since the next
				// search is for k - 1.
				int q = 2;
				
				for(int i = 0; i < livingMembers.Count; i++)
				{				
					foreach (EnemyBehavior member in livingMembers)
					{
						if(member.groupPathIndex == (movementPath.Count - q))
						{
							// Make new MovementPathNode
							MovementPathNode node = new MovementPathNode(
								movementPath[movementPath.Count - 1].moveStartTime, // My "Used to be" move start time -- will be used and reset by OnMoveAction()
								movementPath[movementPath.Count - 1].moveDuration,
								member.transform.position,	// My position is original
								movementPath[movementPath.Count - q + 1].position, // Same as target position of node, when my index is incremented!
								movementPath[member.groupPathIndex + 1].moveAngle); // New angle comes next in path index
							
							member.SetupNextMoveFromPathNode(node);
						
							member.groupPathIndex++;
							q++;
							
							if(q > movementPath.Count) return;
						}
					}
				}
			}
		}
		else if(actionTarget == "shoot")
		{
			foreach (EnemyBehavior member in livingMembers)
			{
				member.OnShootAction(action);
			}
		}
		else if(actionTarget == "spawn")
		{
			foreach (EnemyBehavior member in livingMembers)
			{
				member.OnSpawnAction(action);
			}
		}	
	}
	
	/// <summary>
	/// Handles actions for a single member: staggered moves for non-Train members or for a Train
	/// member whose index equals the path length, staggered shoots, and every spawn.
	/// </summary>
	public void OnMemberAction(EnemyBehavior member, ActionBlueprint action)
	{
		string actionTarget = action.name;
		if (actionTarget == string.Empty) return;
		
		if(actionTarget == "move")
		{
			if(action.stagger)
			{
				if(groupMoveType != MoveType.Train || member.groupPathIndex == movementPath.Count)
				{
					member.OnMoveAction(action);
					return; // return because default is return at end always
				}
			}
		}		
		if(actionTarget == "shoot")
		{
			if(action.stagger)
			{
				member.OnShootAction(action);
				return;
			}
		}
		if(actionTarget == "spawn")
		{
			member.OnSpawnAction(action);
		}
	}
	
	public void OnMemberMovementStateChanged(EnemyBehavior member)
	{
		member.lastMoveStateUpdateTime = Time.time;
	
		// Coordinated: node 0 is created once and then rewritten in place, with its target stored
		// as an offset from the mover's position, and every member except the index-1 mover is set
		// up from it. Train groups instead append a node holding the absolute target.
		if(groupMoveType == MoveType.Coordinated)
		{
			// Make new MovementPathNode
			if(movementPath.Count == 0) 
			{
				movementPath.Add(
					new MovementPathNode(
						member.lastMoveStateUpdateTime, 
						member.moveDuration,
						member.transform.position,
						member.targetPosition - member.transform.position,
						member.moveAngle));
			}
			else // Update the current one by setting all the variables
			{
				movementPath[0].position = member.transform.position;
				movementPath[0].moveStartTime = member.lastMoveStateUpdateTime;
				movementPath[0].moveDuration = member.moveDuration;
				movementPath[0].targetPosition = member.targetPosition - member.transform.position;
				movementPath[0].moveAngle = member.moveAngle;
			}
			
			// Update all
			foreach (EnemyBehavior livingMember in livingMembers)
			{							
				if(livingMember.groupPathIndex == 1)
					continue;	// Skip the first one, he actually carries on each "move"
				
				livingMember.SetupNextMoveFromPathNode(movementPath[0]);				
			}
		}
		else if(groupMoveType == MoveType.Train)
		{
			// Make new MovementPathNode
			movementPath.Add(
				new MovementPathNode(
					member.lastMoveStateUpdateTime, 
					member.moveDuration,
					member.transform.position,
					member.targetPosition,
					member.moveAngle));
		}
	}
	
	/// <summary>
	/// Sets the exit time.
	/// </summary>
	/// <param name="time">Time.</param>
	public void SetExitTime(string time) 
		{			
			// Expects "measures:beats", so "4:2.5" becomes SongManager.ToSeconds(4, 2.5); without
			// a colon Substring throws ArgumentOutOfRangeException.
			int index = time.IndexOf(":");
      		int measures = int.Parse(time.Substring(0, index));
	  		float beats = float.Parse(time.Substring(index + 1), System.Globalization.CultureInfo.InvariantCulture);
			
			SetExitTime(SongManager.ToSeconds(measures, beats));
		}
	
	public void SetExitTime(float time)
	{
		if(time > Time.timeSinceLevelLoad)
			exitTime = time;
		else
			exitTime = Time.timeSinceLevelLoad;
	}
	
	public void SetRespawn(bool _respawn)
	{
		this.respawn = _respawn;
	}
	
	public void SetCameo(bool _cameo)
	{
		this.cameo = _cameo;
	}
	
	public void SetNormal(bool _normal)
	{
		this.normal = _normal;
	}
	
	public void SetSpawn(Vector2 _spawnPoint)
	{
		// Maps a 0..1 position onto the camera edges: x 0 is the left edge and 1 the right, y 0
		// the bottom and 1 the top, so (0.5, 1) is the middle of the top edge.
		_spawnPoint = new Vector2(_spawnPoint.x * (TSGSystem.GetRightCameraEdge() - TSGSystem.GetLeftCameraEdge()) + TSGSystem.GetLeftCameraEdge(), _spawnPoint.y * (TSGSystem.GetTopCameraEdge() - TSGSystem.GetBottomCameraEdge()) + TSGSystem.GetBottomCameraEdge());
		spawnPoint = _spawnPoint;
	}
	
	/// <summary>
	/// Must run before the group is revived, since OnRevived reads the type, count and shape set
	/// here; it also empties both member sets.
	/// </summary>
	public void Setup(string _enemiesType, int _enemyCount, MoveType _groupMoveType, SpawnShape _groupSpawnShape, bool useDefaultSpawnPoint)
	{
		enemiesType = _enemiesType;
		maxMemberCount = _enemyCount;
		groupMoveType = _groupMoveType;
		groupSpawnShape = _groupSpawnShape;
		
		if(useDefaultSpawnPoint)
		{
			spawnPoint = GetDefaultSpawnPoint();
		}
		
		deadMembers.Clear();
		livingMembers.Clear();
	}
	
	public void Setup(string _enemiesType, int _enemyCount, Vector2 _spawnPoint)
	{
		Setup (_enemiesType, _enemyCount, MoveType.Individual, SpawnShape.Point, false);
		spawnPoint = _spawnPoint;
	}
		
	public MoveType GetGroupMoveType()
	{
		return groupMoveType;
	}
	
	public Vector2 GetDefaultSpawnPoint()
	{
		return new Vector2(Camera.main.transform.position.x, TSGSystem.GetTopCameraEdge () + 100);
	}
	
	public static void Disable()
	{
		moveTypeDict.Clear();
		spawnShapeDict.Clear();
	}
}
