using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MusicBehavior))]
/// <summary>
/// Base for every enemy and boss. Its group hands it the song's move, shoot and spawn actions;
/// its own rhythm timer hands the group the staggered ones. Moves are reported to the group so
/// coordinated and train groups can follow. At no health it gives the player its points and a kill,
/// explodes and dies, or comes back in if it respawns; a leaving enemy dies once off screen.
/// </summary>
public abstract class EnemyBehavior : EntityBehavior
{
	public int pointsWorth = 100;
	public MusicBehavior musicBehavior;
	public bool leaving;
	public bool respawn;
	public bool cameo;
	public bool normal;
	/// <summary>
	/// A pickup prefab this enemy may leave behind, and the chance that it does.
	/// </summary>
	public string pickupTag = string.Empty;
	public float pickupChance;

	public int groupPathIndex;
	public float trainStartTime;
	public float lastMoveStateUpdateTime;
	public float moveDuration;
	public float moveAngle;
	public Vector3 targetPosition;
	public Vector3 lastMovePosition;

	public override void Awake()
	{
		base.Awake();
		musicBehavior = GetComponent<MusicBehavior>();
		// The enemy's rhythm is the song's behavior of its tag.
		if (SongManager.GetCurrentSong().enemyBehaviorMap.ContainsKey(tag))
		{
			musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[tag]);
		}
	}

	public override void OnRevived()
	{
		base.OnRevived();
		leaving = false;
		dying = false;
		gameObject.layer = 9;
	}

	public override void OnKilled()
	{
		base.OnKilled();
		musicBehavior.Stop();
		respawn = false;
		cameo = false;
		normal = false;
		BossBehavior.SpawnedEnemiesLeaveEvent -= Exit;
	}

	public virtual void FixedUpdate()
	{
		if (!IsAlive())
		{
			return;
		}
		// Staggered actions come from the enemy's own timer, once its group has linked it to the
		// enemy's rhythm.
		EnemyGroup group = parentGroup as EnemyGroup;
		if (group != null && musicBehavior.usingMusicTrack && !musicBehavior.rhythmTimer.IsRunning())
		{
			RhythmBehaviorBlueprint blueprint = musicBehavior.behaviorBlueprint;
			musicBehavior.rhythmTimer.SetupAndStart(blueprint.actions, blueprint.totalMeasures, blueprint.totalBeats, OnOwnAction, true, 0, true, true);
		}
		if (!IsDying() && health <= 0)
		{
			if (!respawn)
			{
				musicBehavior.Stop();
			}
			TSGSystem.player.ModifyScore(pointsWorth, true);
			TSGSystem.player.ModifyKill();
			StartDeath();
		}
		else if (leaving && !IsDying() && IsOffScreen())
		{
			Kill();
		}
	}

	private void OnOwnAction(ActionBlueprint action)
	{
		EnemyGroup group = parentGroup as EnemyGroup;
		if (group != null && !leaving && !IsDying())
		{
			group.OnMemberAction(this, action);
		}
	}

	protected virtual void Setup()
	{
		lastMovePosition = transform.position;
		targetPosition = transform.position;
		lastMoveStateUpdateTime = Time.time;
		moveDuration = 0;
	}

	public virtual void Exit()
	{
		leaving = true;
	}

	public bool IsLeaving()
	{
		return leaving;
	}

	public void SetRespawn(bool _respawn)
	{
		respawn = _respawn;
	}

	public void SetCameo()
	{
		cameo = true;
	}

	public void SetNormal()
	{
		normal = true;
	}

	/// <summary>
	/// Reports the move just set up to the group.
	/// </summary>
	public virtual void OnMoveAction(ActionBlueprint action)
	{
		EnemyGroup group = parentGroup as EnemyGroup;
		if (group != null)
		{
			group.OnMemberMovementStateChanged(this);
		}
	}

	/// <summary>
	/// Shoots straight down the screen.
	/// </summary>
	public virtual void OnShootAction(ActionBlueprint action)
	{
		FireProjectile(action, 180);
	}

	public virtual void OnSpawnAction(ActionBlueprint action)
	{
	}

	/// <summary>
	/// Fires the action's projectile, or its amount of them fanned out by its offset, at the angle
	/// (0 is up the screen, 90 right) turned by the action's own angle.
	/// </summary>
	public void FireProjectile(ActionBlueprint action, float angle)
	{
		if (action.projectileName == string.Empty)
		{
			return;
		}
		int amount = Mathf.Max(1, action.amount);
		for (int i = 0; i < amount; i++)
		{
			RecyclableBehavior b = Recycler.RecyclePrefab(action.projectileName);
			ProjectileBehavior bullet = b == null ? null : b.GetComponent<ProjectileBehavior>();
			if (bullet == null)
			{
				return;
			}
			bullet.enemyGroup = true;
			bullet.editScale = action.projSize;
			bullet.speed *= action.speedScale;
			bullet.transform.position = new Vector3(transform.position.x, bullet.transform.position.y, transform.position.z);
			bullet.transform.eulerAngles = new Vector3(0, angle + action.angle + action.offset * (i - (amount - 1) * 0.5f), 0);
			bullet.Revive();
		}
	}

	public void SetupNextMoveFromPathNode(MovementPathNode node)
	{
		SetupNextMoveFromPathNode(node, false);
	}

	/// <summary>
	/// Takes on a move of the group's path. A coordinated group's node holds its target as an
	/// offset from the mover, so a follower heads for that offset from itself; an absolute node
	/// places the enemy at its start and sends it to its target.
	/// </summary>
	public void SetupNextMoveFromPathNode(MovementPathNode node, bool absolute)
	{
		EnemyGroup group = parentGroup as EnemyGroup;
		if (absolute)
		{
			transform.position = node.position;
			lastMovePosition = node.position;
			targetPosition = node.targetPosition;
		}
		else if (group != null && group.GetGroupMoveType() == EnemyGroup.MoveType.Coordinated)
		{
			lastMovePosition = transform.position;
			targetPosition = transform.position + node.targetPosition;
		}
		else
		{
			lastMovePosition = node.position;
			targetPosition = node.targetPosition;
		}
		moveDuration = node.moveDuration;
		moveAngle = node.moveAngle;
		lastMoveStateUpdateTime = Time.time;
	}

	/// <summary>
	/// A point just above the top of the screen, anywhere across it.
	/// </summary>
	public Vector3 GetRandomSpawn()
	{
		return new Vector3(Random.Range(TSGSystem.GetLeftCameraEdge(), TSGSystem.GetRightCameraEdge()),
			transform.position.y,
			TSGSystem.GetTopCameraEdge() + (mySprite != null ? mySprite.height : 0));
	}

	/// <summary>
	/// Plays the spawn animation, then idles.
	/// </summary>
	public IEnumerator AnimateOnRespawn()
	{
		mySprite.PlayAnim("spawn");
		invincible = true;
		yield return new WaitForSeconds(0.5f);
		invincible = false;
	}

	/// <summary>
	/// The enemy leaves when the boss that spawned it dies.
	/// </summary>
	public void SubscribeToBossEvents()
	{
		BossBehavior.SpawnedEnemiesLeaveEvent -= Exit;
		BossBehavior.SpawnedEnemiesLeaveEvent += Exit;
	}

	public override void StartDeath()
	{
		base.StartDeath();
		RecyclableBehavior explosion = Recycler.RecyclePrefab("explosion");
		if (explosion != null)
		{
			explosion.transform.position = transform.position;
			explosion.Revive();
		}
		if (!respawn && pickupTag != string.Empty && Random.value < pickupChance)
		{
			RecyclableBehavior pickup = Recycler.RecyclePrefab(pickupTag);
			if (pickup != null)
			{
				pickup.transform.position = new Vector3(transform.position.x, pickup.transform.position.y, transform.position.z);
				pickup.Revive();
			}
		}
	}

	/// <summary>
	/// After its death animation a respawning enemy comes back in from a new point; any other one
	/// is recycled.
	/// </summary>
	public override void AnimCompleted()
	{
		if (IsDying())
		{
			dying = false;
			if (respawn && !leaving)
			{
				health = maxHealth;
				SetupNextMoveFromPathNode(new MovementPathNode(0, 0, GetRandomSpawn(), GetRandomSpawn(), 0), true);
				gameObject.layer = 9;
				StartCoroutine(AnimateOnRespawn());
			}
			else
			{
				Kill();
			}
		}
		else if (IsAlive())
		{
			mySprite.PlayAnim("idle");
		}
	}
}
