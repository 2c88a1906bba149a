/*
 * Drives a boss made of a head and four limbs that reacts to music-driven actions. Awake loads the
 * song's behavior blueprint for this tag and finds the limb children. Start layers the limb
 * sprites and links each collide behaviour back to this boss. FixedUpdate steers the body toward
 * targetPosition and advances any active firing sequence. Move actions flip the target between two
 * sides. Shoot actions either fly a weapon-switcher effect to the player, send the limbs apart or
 * charging through DelayAction, or start a FiringSequence from a chosen limb's firing points.
 * Killing the head starts death, which runs deathTimer down to Kill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class JackFrostBossBehavior: BossBehavior
{
	public float acceleration = 300;
	public float maxSpeed = 400;
	/// <summary>
	/// Sequence built by the last plain shoot action; FixedUpdate advances it only while
	/// firingSequence is true.
	/// </summary>
	protected FiringSequence curSequence;
	/// <summary>
	/// Firing points of the limb chosen in OnShootAction; FixedUpdate moves the sequence's firing
	/// point through them in turn.
	/// </summary>
	protected GameObject[] sequencePoints;
	protected bool firingSequence;	
	/// <summary>
	/// Seconds left between StartDeath and Kill; OnRevived resets it to 5.
	/// </summary>
	protected float deathTimer = 5;
	protected BossLimbBehavior head, leftLeg, leftHand, rightLeg, rightHand;
	protected Vector3 velocity;
	/// <summary>
	/// Time.time after which the current firing point is swapped for the next one.
	/// </summary>
	protected float lastFireTime;
	/// <summary>
	/// Index into sequencePoints, reset to 0 whenever OnShootAction picks a limb.
	/// </summary>
	protected int firePointCounter;
	protected float explosionTime;
	protected float explosionSplit = 0.3f;
	public Transform weaponSwitcher;
	/// <summary>
	/// While true the body stops translating in FixedUpdate; the Apart action sets it and the next
	/// move action clears it.
	/// </summary>
	public bool splitting;
	public JackFrostBossBodyCollideBehavior chead, cleftLeg, cleftHand, crightLeg, crightHand;
	
	public override void Awake()
	{
		AwakeDisableHpBar();
		bossHPGUI.SyncName("Jakxia Frost");
		lastMovePosition = transform.position;
		musicBehavior = (MusicBehavior)GetComponent(typeof(MusicBehavior));
		// Without a blueprint for this tag, Awake returns here, before the sprite manager and the
		// limbs are looked up.
		if(!SongManager.GetCurrentSong().enemyBehaviorMap.ContainsKey(tag))
		{
			Debug.Log("WARNING: the Boss enemy ''" + tag + "'' has no XML-defined behavior.");
			return;
		}
		else
			musicBehavior.ChangeBlueprint(SongManager.GetCurrentSong().enemyBehaviorMap[tag]);		
		
		spriteManager = TSGSystem.GetSpriteManager(this);
		
		// Set up the limbs.
		foreach(Transform child in transform)
		{
			// Limbs are matched by exact child name; a child with any other name is ignored, and a
			// limb with no matching child stays null.
			if(child.name == "Head")
				head = (BossLimbBehavior)(child.GetComponent(typeof(BossLimbBehavior)));
			else if(child.name == "Right Hand")
				rightHand = (BossLimbBehavior)(child.GetComponent(typeof(BossLimbBehavior)));
			else if(child.name == "Left Hand")
				leftHand = (BossLimbBehavior)(child.GetComponent(typeof(BossLimbBehavior)));
			else if(child.name == "Right Leg")
				rightLeg = (BossLimbBehavior)(child.GetComponent(typeof(BossLimbBehavior)));
			else if(child.name == "Left Leg")
				leftLeg = (BossLimbBehavior)(child.GetComponent(typeof(BossLimbBehavior)));
		}
		
		// Turn the particles off.
		weaponSwitcher.particleEmitter.emit = false;
	}
	
	public void Start()
	{
		// The legs pass 2, the head 1 and the hands 0 to GetNextDrawLayer, and SortDrawingOrder is
		// called once all five are set.
		leftLeg.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
		rightLeg.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(2));
		head.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(1));
		rightHand.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		leftHand.mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
		
		spriteManager.SortDrawingOrder();
		// Grab references
		chead.parentBehavior = this;
		cleftLeg.parentBehavior = this;
		cleftHand.parentBehavior = this;
		crightLeg.parentBehavior = this;
		crightHand.parentBehavior = this;
	}
	
	public override void FixedUpdate()
	{
		// While dying only the countdown runs, so with deathTimer at 5, Kill comes about five
		// seconds of fixed steps after StartDeath.
		if(IsDying())
		{
			deathTimer -= Time.deltaTime;
			if(deathTimer <= 0)
				Kill();
			return;
		}
		
		// Am I close enough to my target?		
		if(actionState == BossBehavior.ENTRANCE && Vector3.Distance(transform.position, targetPosition) < 30)
		{
			actionState = BossBehavior.MOVING;	
		}
		
		// The body accelerates toward targetPosition every step with no braking, so it swings past
		// the target and back. Speed is capped at maxSpeed: a velocity of (300,0,400), magnitude
		// 500, is scaled to (240,0,320).
		Vector3 moveDir = targetPosition - transform.position;	
		velocity += moveDir.normalized * acceleration * Time.fixedDeltaTime;
		if(velocity.magnitude > maxSpeed)
		{
			Vector3 temp = velocity;
			temp.Normalize();
			temp *= maxSpeed;
			velocity = temp;
		}
		
		
		// Velocity keeps building while splitting, so the body resumes at that speed when
		// splitting is cleared.
		if(!splitting)
			transform.Translate(velocity * Time.fixedDeltaTime);
		// Update sequence
		if(firingSequence)
		{
			// The firing point is set from the current sequence point before each update. When
			// Time.time passes lastFireTime the counter moves on and wraps, so with three points
			// it goes 0, 1, 2, 0.
			curSequence.SetFiringPoint(sequencePoints[firePointCounter].transform.position);
			// The return value of UpdateSequence decides whether the sequence keeps running on the
			// next step.
			firingSequence = curSequence.UpdateSequence();
			
			if(Time.time > lastFireTime)
			{
				lastFireTime = curSequence.GetNextFireTime();
				firePointCounter++;
				if(firePointCounter >= sequencePoints.Length)
					firePointCounter = 0;
			}
		}	
	}
	
	// Get visible for the first time, set targetPosition for this attack.
	public override void OnRevived()
	{	
		base.OnRevived();
		deathTimer = 5;
		lastMovePosition = transform.position;
		// The entrance target is the horizontal centre, 200 height-scaled units below the top
		// camera edge. FixedUpdate switches to MOVING once the body is within 30 units of it.
		targetPosition = new Vector3(TSGSystem.worldHalfWidth, 0, TSGSystem.GetTopCameraEdge() - 200 * TSGSystem.heightScale);
		
		actionState = BossBehavior.ENTRANCE;
		
		leftLeg.mySprite.PlayAnim("idle");
		rightLeg.mySprite.PlayAnim("idle");
		head.mySprite.PlayAnim("idle");
		rightHand.mySprite.PlayAnim("idle");
		leftHand.mySprite.PlayAnim("idle");
		
		// Limbs hidden or marked dead by an earlier death are shown and made alive again.
		leftLeg.mySprite.hidden = false;
		rightLeg.mySprite.hidden = false;
		head.mySprite.hidden = false;
		rightHand.mySprite.hidden = false;
		leftHand.mySprite.hidden = false;
		
		leftLeg.alive = true;
		rightLeg.alive = true;
		head.alive = true;
		rightHand.alive = true;
		leftHand.alive = true;
	}
	
	// Limbs explosion.
	public override void StartDeath()
	{
		// finishMeasure records the song measure at which death began.
		dying = true;
		explosionTime = deathTimer - explosionSplit;
		finishMeasure = SongManager.GetCurMeasure();
		
		// The head is only marked dead, not hidden, so the death animation started in KillLimb
		// stays visible while the other limbs vanish.
		head.alive = false;
		
		leftLeg.mySprite.hidden = true;
		leftLeg.alive = false;
		leftHand.mySprite.hidden = true;
		leftHand.alive = false;
		rightLeg.mySprite.hidden = true;
		rightLeg.alive = false;
		rightHand.mySprite.hidden = true;
		rightHand.alive = false;
		
		SpawnedEnemiesLeave();
	}
	
	public override void OnMoveAction(ActionBlueprint action)
	{
		if(!IsAlive() || IsDying() || IsOffScreen())
			return;
		
		// Move actions are ignored during the entrance, so the boss keeps heading for its entrance
		// point.
		if(actionState != ENTRANCE)
		{
			// Go from one side to the other.
			if(targetPosition.x < TSGSystem.worldHalfWidth)
				targetPosition = new Vector3(TSGSystem.GetRightCameraEdge() - TSGSystem.worldHalfWidth/1.5f, targetPosition.y, targetPosition.z);
			else
				targetPosition = new Vector3(TSGSystem.worldHalfWidth/1.5f, targetPosition.y, targetPosition.z);
			
			// Clearing splitting lets FixedUpdate move the body again.
			splitting = false;
		}
	}
	
	/// <summary>
	/// Sends one action to the limbs in turn with 0.45 s gaps: both hands in random order, then
	/// both legs in random order, then the head. The head acts 1.8 s after the first hand.
	/// </summary>
	IEnumerator DelayAction(string action)
	{
		float delayTime = 0.45f;
		if(UnityEngine.Random.value > 0.5f)
		{
			crightHand.ActionToTake(action);
			yield return new WaitForSeconds(delayTime);
			cleftHand.ActionToTake(action);
		}
		else
		{
			cleftHand.ActionToTake(action);
			yield return new WaitForSeconds(delayTime);
			crightHand.ActionToTake(action);
		}
		
		yield return new WaitForSeconds(delayTime);
		
		if(UnityEngine.Random.value > 0.5f)
		{
			cleftLeg.ActionToTake(action);
			yield return new WaitForSeconds(delayTime);
			crightLeg.ActionToTake(action);
		}
		else
		{
			crightLeg.ActionToTake(action);
			yield return new WaitForSeconds(delayTime);
			cleftLeg.ActionToTake(action);
		}
		
		yield return new WaitForSeconds(delayTime);
		chead.ActionToTake(action);
	}
	
	/// <summary>
	/// Called every 0.03 s through InvokeRepeating. Each call moves the switcher 5 units toward the
	/// player's x and the player's z minus 18, ignoring height. Once within 20 units it stops the
	/// repeat, swaps the player's weapons and shows floating text at the player.
	/// </summary>
	private void SwitcherEffect()
	{
		Vector3 diff = new Vector3(TSGSystem.player.transform.position.x - weaponSwitcher.position.x, 0, TSGSystem.player.transform.position.z - 18f - weaponSwitcher.position.z);
		weaponSwitcher.Translate(diff.normalized * 5f);
		if(diff.magnitude < 20)
		{
			weaponSwitcher.GetComponent<ParticleEmitter>().emit = false;
			CancelInvoke("SwitcherEffect");
			TSGSystem.player.SwapWeapons();
			
			WavyBitmapText wavyText = Recycler.RecycleGroup<WavyBitmapText>();
			wavyText.transform.position = TSGSystem.player.transform.position;
			Color c = new Color(150f/255f, 50f/255f, 250f/255f, 1f);
			string s = "Weapon Swapped!";
			BitmapFont f = BitmapFontManager.GetDefaultPlatformFont();
			wavyText.SetText(s, f, 0, 0, c, true);
			wavyText.Setup(450f/30f, 22f, 5f);
			wavyText.Revive();
		}
	}
	
	public override void OnShootAction(ActionBlueprint action)
	{
		// Shoot actions are also ignored while HURT, unlike move and spawn actions.
		if(!IsAlive() || IsDying() || IsOffScreen() || actionState == BossBehavior.HURT)
			return;
		
		if(actionState != ENTRANCE)
		{
			actionState = BossBehavior.SHOOTING;	
			string split = action.element.GetAttribute("splitAction");
			string switcher = action.element.GetAttribute("weaponSwitcher");
			
			// The attributes are checked in this order, so weaponSwitcher wins over splitAction.
			// When the player has no alt weapon, control falls through to the split checks.
			if(switcher != string.Empty && TSGSystem.player.altWeapon != null)
			{
				// The switcher restarts at the boss's local origin each time.
				weaponSwitcher.localPosition = Vector3.zero;
				weaponSwitcher.particleEmitter.emit = true;
				InvokeRepeating("SwitcherEffect", 0, 0.03f);
			}
			else if(split == "Apart")
			{
				// Limb positions are saved before the Apart drift, so a later charge returns each
				// limb to where it stood at this moment.
				splitting = true;
				cleftLeg.SavePosition();
				cleftHand.SavePosition();
				crightLeg.SavePosition();
				crightHand.SavePosition();
				chead.SavePosition();
				
				StartCoroutine(DelayAction(split));
			}
			else if(split == "Shoot")
			{
				// Shoot sends the limbs charging from wherever they are; they return to the
				// positions saved by the last Apart.
				StartCoroutine(DelayAction(split));
			}
			else if(split == string.Empty)
			{
				curSequence = new FiringSequence();
				string limbToFire = action.element.GetAttribute("limbToFire");
				// The named limb fires if it is alive, otherwise the other limb on the same side.
				// If both are dead the action ends without firing. A missing or unknown name acts
				// as lLeg.
				switch(limbToFire) 
		        {
		        	case "lLeg":
						if(!leftLeg.alive)
						{
							if(!leftHand.alive)
								return;
							
							sequencePoints = leftHand.firingPoints;
							leftHand.mySprite.PlayAnim("shoot");
						}
						else
						{
							sequencePoints = leftLeg.firingPoints;
							leftLeg.mySprite.PlayAnim("shoot");
						}
						
						firePointCounter = 0;
						break;
		            case "rLeg":
		            	if(!rightLeg.alive)
						{
							if(!rightHand.alive)
								return;
							
							sequencePoints = rightHand.firingPoints;
							rightHand.mySprite.PlayAnim("shoot");
						}
						else
						{
							sequencePoints = rightLeg.firingPoints;
							rightLeg.mySprite.PlayAnim("shoot");
						}
						firePointCounter = 0;
						break;
		            case "lHand":
		            	if(!leftHand.alive)
						{
							if(!leftLeg.alive)
								return;
							
							sequencePoints = leftLeg.firingPoints;
							leftLeg.mySprite.PlayAnim("shoot");
						}
						else
						{
							sequencePoints = leftHand.firingPoints;
							leftHand.mySprite.PlayAnim("shoot");
						}
						firePointCounter = 0;
		                break;
		            case "rHand":
		                if(!rightHand.alive)
						{
							if(!rightLeg.alive)
								return;
							
							sequencePoints = rightLeg.firingPoints;
							rightLeg.mySprite.PlayAnim("shoot");
						}
						else
						{
							sequencePoints = rightHand.firingPoints;
							rightHand.mySprite.PlayAnim("shoot");
						}
						firePointCounter = 0;
		                break;
		            default:
		                if(!leftLeg.alive)
						{
							if(!leftHand.alive)
								return;
							
							sequencePoints = leftHand.firingPoints;
							leftHand.mySprite.PlayAnim("shoot");
						}
						else
						{
							sequencePoints = leftLeg.firingPoints;
							leftLeg.mySprite.PlayAnim("shoot");
						}
						firePointCounter = 0;
		                break;
		        }
				
				string projectile = action.element.GetAttribute("projectile");
				string bulletCount = action.element.GetAttribute("bulletCount");
				string spreadAngle = action.element.GetAttribute("spreadAngle");
				string clockwise = action.element.GetAttribute("clockwise");
				string fireDelay = action.element.GetAttribute("fireDelay");
				string fireAtPlayer = action.element.GetAttribute("fireAtPlayer");
				string firingAngle = action.element.GetAttribute("firingAngle");
				string numberOfWaves = action.element.GetAttribute("numberOfWaves");
				string fireDelayPerBeat = action.element.GetAttribute("fireDelayPerBeat");
				string cloneBulletAmount = action.element.GetAttribute("cloneBulletAmount");
				string cloneBulletDisplacement = action.element.GetAttribute("cloneBulletDisplacement");
				string pulseScale = action.element.GetAttribute("pulseScale");
				string pulseLife = action.element.GetAttribute("pulseLife");
				string speedScale = action.element.GetAttribute("speedScale");
					 
				if(projectile == string.Empty)
					projectile = "bulletA";
				if(bulletCount == string.Empty)
					bulletCount = "1";
				if(spreadAngle == string.Empty)
					spreadAngle = "0";
				if(clockwise == string.Empty)
					clockwise = "true";
				if(fireDelay == string.Empty)
					fireDelay = "1";
				if(fireAtPlayer == string.Empty)
					fireAtPlayer = "false";
				if(firingAngle == string.Empty)
					firingAngle = "180";
				if(numberOfWaves == string.Empty)
					numberOfWaves = "1";
				if(fireDelayPerBeat == string.Empty)
					fireDelayPerBeat = "0";
				if(cloneBulletAmount == string.Empty)
					cloneBulletAmount = "1";
				if(cloneBulletDisplacement == string.Empty)
					cloneBulletDisplacement = "0";
				if(pulseScale == string.Empty)
					pulseScale = "1.0";
				if(pulseLife == string.Empty)
					pulseLife = "-1.0";
				if(speedScale == string.Empty)
					speedScale = "1";
				
				// fireDelayPerBeat over beats per second. For example, 0.5 / 2 = 0.25, and with
				// bulletCount 3, fireTime = 0.75.
				float fireDelaySeconds = Convert.ToSingle(fireDelayPerBeat) / SongManager.GetBeatsPerSecond();
				float fireTime = int.Parse(bulletCount) * fireDelaySeconds;
			
				// The sequence starts at the body's position; FixedUpdate moves its firing point
				// onto the limb's points on each step.
				curSequence.Setup(projectile, Convert.ToInt32(bulletCount), fireTime,
				FiringSequence.TARGETEDSTREAM, transform.position, Convert.ToSingle(spreadAngle),
				Convert.ToInt32(numberOfWaves), 0, Convert.ToSingle(pulseLife), Convert.ToSingle(pulseScale),
				1, 0, Convert.ToBoolean(clockwise), Convert.ToBoolean(fireAtPlayer), Convert.ToSingle(firingAngle), fireDelaySeconds,
				Convert.ToInt32(cloneBulletAmount), Convert.ToInt32(cloneBulletDisplacement), Convert.ToSingle(speedScale));
			
				firingSequence = true;
				// The first firing-point switch is due at the sequence's first fire time.
				lastFireTime = curSequence.GetNextFireTime();
			}
		}
	}

	public override void OnSpawnAction(ActionBlueprint action)
	{
		if(!IsAlive() || IsDying() || IsOffScreen())
			return;
		
		if(actionState != ENTRANCE)
		{
			if(!IsAlive() || IsDying() || IsOffScreen())
				return;
			
			string enemyType = action.element.GetAttribute("spawn");
			actionState = BossBehavior.SPAWNING;	
			// Only the value enemyC_2 spawns three of that type; any other value, including none,
			// spawns two enemyE_2.
			if(enemyType == "enemyC_2")
				SpawnEnemies("enemyC_2", 3);
			else
				SpawnEnemies("enemyE_2", 2);
			head.isShooting = true;
			head.mySprite.PlayAnim("spawn");
		}
	}
	
	public override void KillLimb(BossLimbBehavior limb)
	{
		// Calls for a limb that is already dead, or after dying has begun, are ignored.
		if(IsDying() || !IsAlive() || !limb.alive)
			return;
		
		// Losing the head ends the fight: the music stops, the head plays its death animation and
		// StartDeath hides the other limbs.
		if(limb == head)
		{
			musicBehavior.Stop();
			head.mySprite.PlayAnim("death");
			StartDeath();
			return;
		}
		
		// Any other limb is only hidden, with an explosion at its position, and the boss fights
		// on.
		limb.mySprite.hidden = true;
		
		SpawnExplosion(limb.transform.position);
	}
	
	/// <summary>
	/// Takes a recycled boss explosion, places it and revives it.
	/// </summary>
	private void SpawnExplosion(Vector3 pos)
	{
		ExplosionBehavior expl = Recycler.RecyclePrefab("bossExplosion") as ExplosionBehavior;
		expl.transform.position = pos;
		expl.Revive();
	}
}
