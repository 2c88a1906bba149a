/*
 * Base for bosses: it tracks an integer action state that AnimCompleted returns to MOVING after
 * spawn, shoot and hurt animations. It also manages the health bar, the music and a score bonus
 * based on song measures. OnRevived resets state and records the start measure. StartDeath records
 * the finish measure, makes spawned enemies leave, and either dies at once or runs a two-second
 * wind-down that fades the music. OnKilled then drops a pickup for a normal variant, clears a
 * cameo, or finishes the full fight.
 */
using UnityEngine;

public delegate void SpawnedEnemiesLeaveEventHandler();

public class BossBehavior : EnemyBehavior {
	
	/// <summary>
	/// Raised by SpawnedEnemiesLeave, which StartDeath calls.
	/// </summary>
	public static event SpawnedEnemiesLeaveEventHandler SpawnedEnemiesLeaveEvent;
	
	/// <summary>
	/// MOVING is left at the default 0; the states are compared by value in AnimCompleted.
	/// </summary>
	public static int MOVING;
	public static int SHOOTING = 1;
	public static int SPAWNING = 2;
	public static int HURT = 3;
	public static int DYING = 4;
	public static int ENTRANCE = 5;
	public static int WINDDOWN = 6;
	
	public int actionState;
	protected bool isDead;
	public BossHP bossHPGUI;
	public float healthPercent = 1;
	public BossPush bossPush;
	public bool windDownPhaseFollows;
	protected bool isWindingDown;
	private float windingDownTimer;
	
	private int startMeasure;
	protected int finishMeasure;
	
	[SerializeField] private int maxTimeBonusPoints = 2000;
	[SerializeField] private int minTimeBonusPoints = 100;
	[SerializeField] private int bestTimeForBonus = 16;
	[SerializeField] private int worstTimeForBonus = 32;
	
	public override void Awake (){
		
		actionState = MOVING;
		
		base.Awake();
		
		AwakeDisableHpBar();
	}
	
	public void AwakeDisableHpBar(){
		bossHPGUI.EnableIt( false );
	}
	
	public override void OnRevived (){
		dying = false;
		base.OnRevived();
		actionState = MOVING;
		
		isDead = false;//recycling bug
		windingDownTimer = 0;
		isWindingDown = false;
		bossPush.isOn = true;
		
		// Only a full boss shows the bar; normal and cameo appearances keep it hidden.
		if(!cameo && !normal){
			bossHPGUI.SyncBar( 1 );
			bossHPGUI.gameObject.SetActiveRecursively(true);
		}
		
		startMeasure = SongManager.GetCurMeasure();
		// Restores the track's original volume, undoing any fade left by a previous wind-down.
		AudioSource source = SongManager.soundChannelWithAudioClipDict[ musicBehavior.GetMusicTrack() ];
		source.volume = SongManager.soundChannelOriginalVolumeDict[ source ];
	}
	
	public override void StartDeath (){
		
		bossHPGUI.EnableIt(false);
		
		SpawnedEnemiesLeave();

		finishMeasure = SongManager.GetCurMeasure();
		
		// Only a full boss gets the wind-down; otherwise death starts immediately.
		if( windDownPhaseFollows && !normal && !cameo ){
			isWindingDown = true;
			StartWindDownDeath();
		}else{
			base.StartDeath();
		}
	}
	
	private void StartWindDownDeath(){
		actionState = WINDDOWN;
		mySprite.PlayAnim("hit");
		TSGSystem.player.DisableFiring();
		SongManager.SetWindDownPhase(true);
		
		// Fade ticks every 0.2 s and removes 0.09 volume each time until the timer reaches 2, when
		// volume is forced to 0.
		InvokeRepeating("WindDownFadeMusic", 0.2f, 0.2f);
		
		// base.StartDeath is delayed 2 s, matching the length of the fade.
		Invoke("WindDownDie", 2f);
	}
	
	private void WindDownFadeMusic(){
		windingDownTimer += 0.2f;
		SongManager.soundChannelWithAudioClipDict[ musicBehavior.GetMusicTrack() ].volume -= 0.09f;//fadeMusicOnBossDeath
		if(windingDownTimer >= 2){
			SongManager.soundChannelWithAudioClipDict[ musicBehavior.GetMusicTrack() ].volume = 0f;
			CancelInvoke("WindDownFadeMusic");
		}
	}
	
	private void WindDownDie(){
		actionState = DYING;
		base.StartDeath();
	}
	
	public override void OnKilled (){
		
		// Once the full fight is finished, further kills do nothing.
		if( isDead  ){ return; }
		
		base.OnKilled();
		
		bossHPGUI.EnableIt(false);
		
		bossPush.isOn = false;
		
		leaving = false;
		
		// A normal appearance drops a health pickup and becomes non-normal, so a later kill takes
		// another branch.
		if( normal ){
			normal = false;
			EntityBehavior pickup = Recycler.RecyclePrefab("health_pickup").GetComponent< EntityBehavior >();
			pickup.GetComponent< HealthPickupBehavior >().GiveLife( false );
			pickup.transform.position = new Vector3(transform.position.x, pickup.transform.position.y, transform.position.z);
			// Two separate draws: the first gives 10 with chance 0.25, otherwise the second splits
			// the remaining 0.75 evenly between 3 and 4.
			if( Random.value > 0.75f ){
				pickup.GetComponent< HealthPickupBehavior >().SetRecoverAmount(10);
			}
			else if( Random.value > 0.5f ){
				pickup.GetComponent< HealthPickupBehavior >().SetRecoverAmount(3);
			}
			else{
				pickup.GetComponent< HealthPickupBehavior >().SetRecoverAmount(4);
			}
			pickup.Revive();
		}
		else if(cameo){
			cameo = false;
		}
		else{
			// Marks the fight as finished; the time bonus below uses finishMeasure - startMeasure,
			// e.g. 40 - 20 = 20 measures.
			isDead = true;
			
			// normal and cameo are already false here, so only windDownPhaseFollows picks the
			// verse.
			if( windDownPhaseFollows && !normal && !cameo ){
				SongManager.QueueNextVerse_MidBoss();
			}else{
				SongManager.QueueNextVerse_Boss();
			}
			
			//Give bonus points for fast boss kill
			BonusScoreManager.ApplyTimeBonusPoints(finishMeasure - startMeasure, bestTimeForBonus,
				worstTimeForBonus, maxTimeBonusPoints, minTimeBonusPoints);
		}	
	}
	
	//TRUST
	public void SyncBar (){
		bossHPGUI.SyncBar( healthPercent );
	}
	
	//TRUST
	public void SpawnEnemies( string tag, int amount ){
		
		if(Recycler.parentContainers[9].transform.GetChildCount() > 3){//limit the amount of mooks the boss can spawn
			return;
		}
		EnemyGroup group = Recycler.RecycleGroup< EnemyGroup >();
		group.Setup( tag, amount, new Vector2(this.transform.position.x, this.transform.position.z));
		// Spawned groups do not refill or respawn, and their enemies are worth no points.
		group.refill = false;
		group.respawn = false;
		group.Revive();
		
		EnemyBehavior[] enemies = group.GetComponentsInChildren< EnemyBehavior >();
		foreach( EnemyBehavior e in enemies ){
			e.pointsWorth = 0;
			e.SubscribeToBossEvents();
		}
	}
	
	protected void SpawnedEnemiesLeave(){
		// The event is null when nothing is subscribed, so it is checked before raising.
		if( SpawnedEnemiesLeaveEvent != null ){
			SpawnedEnemiesLeaveEvent();
		}
	}
	
	//TRUST
	public virtual void KillLimb( BossLimbBehavior limb ){
		
	}
	
	//TRUST
	public override void AnimCompleted (){
		
		if(actionState == SPAWNING){
			actionState = MOVING;
			mySprite.PlayAnim("idle");
		}else if(actionState == SHOOTING){
			actionState = MOVING;
			mySprite.PlayAnim("idle");
		}else if(actionState == HURT){
			actionState = MOVING;
			mySprite.PlayAnim("idle");
		}else if(actionState == WINDDOWN){
			mySprite.PlayAnim("hit");
		}else if( IsDying() ){
			
			// Reached when the death animation ends; WindDownDie switches the state to DYING
			// before starting it.
			actionState = MOVING;
			
			Kill();
		}
	}
	
}
