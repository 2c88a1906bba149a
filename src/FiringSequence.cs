/*
 * Schedules enemy projectiles over time: Setup stores the pattern and the first fire time, and the
 * owner calls UpdateSequence each frame until it returns false. Each due tick fires in one of
 * three ways: an aimed row of clones, a whole wave, or one bullet of a sweep. The mode is chosen
 * by waveAngle and fireDelay, not by sequenceType, which is only checked against -1. Projectiles
 * come from Recycler and are marked as enemy bullets.
 */
using UnityEngine;

public class FiringSequence{
	
	protected Vector3 firingPoint = Vector3.zero;
	
	public static int WAVES = 1;
	public static int SWEEP;
	public static int TARGETEDSTREAM = 3;
	public static int STRAIGHTDOWN = 4;
	public static int PULSESWEEP = 5;
	public static int PULSEWAVES = 6;
	
	//cloning variables
	protected int cloneBulletAmount = 1;//stream of how many bullets
	/// <summary>
	/// Horizontal spacing between clones in the aimed row, in x units.
	/// </summary>
	protected int cloneBulletDisplacement;//offset of the center bullet
	
	protected int sequenceType = -1;
	protected float speedScale = 1.0f;
	protected string bulletType = "bulletA";
	
	//used for pulse bullets only
	protected float pulseBulletLife = PulseBulletBehavior.defLifetime;
	protected float pulseBulletScale = PulseBulletBehavior.defMaxScale;
	
	//wave fire variables
	protected int bullets;
	protected float dur;
	protected float waveAngle;
	protected float subAngle;
	/// <summary>
	/// Current sweep centre in degrees; advanced by one subAngle after each sweep shot.
	/// </summary>
	protected float curAngle = 180.0f;
	protected int waves = -1;
	protected bool targetPlayer;
	protected bool fireClockwise = true;
	protected int sweepDirection = 1;
	protected float fireAngle;
	protected float fireDelay;
	
	protected float sequenceStart;
	protected float sequencePauseTime = 1.0f;
	protected float nextSequenceTime;
	
	public FiringSequence(){

	}
	
	public void Setup( string bulletType, int numBullets, float duration, int sequenceType, 
				Vector3 point,
				float waveSpread = 0.0f, int numberOfWaves = 1, int sweepDir = 0, float pulseLife = -1, float pulseScale = 2.0f,
				int numOfClones = 1, int clonePixelSpacing = 0,
				bool fireClockwise = true, bool targetPlayer = false, float fireAngle = 0,
				float fireDelay = 1f,
				int cloneBulletAmount = 1, int cloneBulletDisplacement = 0,
				float speedScale = 1 ){
		
		this.bulletType = bulletType;
		this.bullets = numBullets;
		this.dur = duration;
		this.sequenceType = sequenceType;
		this.firingPoint = point;
		this.sequenceStart = Time.time;
		this.speedScale = speedScale;
		
		if(fireDelay > 0 ){
			this.sequencePauseTime = fireDelay;
		}
		else{
			// With no delay the pause spreads bullets, or whole waves when they fan out, over the
			// duration: 10 bullets in 2 s gives 0.2 s each, 2 waves of them 1 s each.
			this.sequencePauseTime = this.dur/(waveSpread == 0.0f ? this.bullets : numberOfWaves);
		}
		
		// The first shot is due one pause after Setup, not immediately.
		this.nextSequenceTime = this.sequenceStart + this.sequencePauseTime;
		
		this.waves = numberOfWaves;
		this.waveAngle = waveSpread;
		// Angle between neighbouring sweep shots, e.g. 90 degrees over 9 bullets gives 10.
		this.subAngle = this.waveAngle/numBullets;
		this.fireAngle = fireAngle;
		this.fireClockwise = fireClockwise;
		this.sweepDirection = fireClockwise ? 1:-1;
		this.targetPlayer = targetPlayer;
		this.fireDelay = fireDelay;
		this.cloneBulletAmount = cloneBulletAmount;
		this.cloneBulletDisplacement = cloneBulletDisplacement;
		
		
		if(targetPlayer){
			// Without targetPlayer, curAngle stays at 180 or at whatever a previous Setup left.
			curAngle = GetAngleToPlayer(firingPoint);
		}
		
		//if the bullet type is not a pulseBullet, it won't get used, but serves to hide it's actions
		this.pulseBulletLife = pulseLife;
		this.pulseBulletScale = pulseScale;
			
	}
	
	//TRUST - a little more code inline here than I would like
	public bool UpdateSequence (){
		
		// Only logs; the method keeps running.
		if(sequenceType == -1){
			Debug.Log("Error: You must call Setup() before you can call UpdateSequence().");
		}
		
		if( Time.time >= nextSequenceTime ){
			
			// The next time counts from now, so a late frame pushes later shots back instead of
			// firing extra shots to catch up.
			nextSequenceTime = (Time.time + sequencePauseTime);
			
			if(waveAngle == 0.0f){
				for(int i = 0; i < cloneBulletAmount; i++){
					// Clones are centred on x with integer math: 3 clones 10 apart sit at -10, 0
					// and 10, while 2 clones 5 apart sit at -2 and 3. Every clone uses the angle
					// from firingPoint, so the row fires in parallel.
					Vector3 lateral_offset_point = new Vector3( firingPoint.x + ( i*cloneBulletDisplacement - (cloneBulletDisplacement*(cloneBulletAmount - 1)/2) ), firingPoint.y, firingPoint.z );
					FireProjectileFromPoint( bulletType, GetAngleToPlayer(firingPoint), lateral_offset_point );
				}
			}
			else if(fireDelay == 0.0f){
				// Only an exact fireDelay of 0 fires whole waves, each with bullets/waves shots by
				// integer division.
				FireWave(bulletType, bullets/waves, waveAngle, fireAngle, targetPlayer, fireClockwise );
			}
			else{
				float shootAngle;
				if(fireClockwise){
					// Sweep shots start half the spread back from curAngle: centre 180 with 9
					// bullets of 10 degrees clockwise gives 135, then 145, and so on.
					shootAngle = curAngle-subAngle*bullets*0.5f;
				}
				else{
					shootAngle = curAngle+subAngle*bullets*0.5f;
				}
				FireProjectileFromPoint(bulletType, shootAngle, firingPoint);
				curAngle+= sweepDirection*subAngle;
			}
			
			// The end is checked only after a shot, so the last shot can fall just after the
			// duration.
			if( Time.time > sequenceStart + dur ){
				return false;
			}
		
		}
		
		return true;
	}
	
	public void SetFiringPoint( Vector3 point ){
		firingPoint = point;
	}
	
	//TRUST
	public void FireProjectileFromPoint( string projectileName, float angle, Vector3 point ){
		
		RecyclableBehavior projectile = Recycler.RecyclePrefab( projectileName );
		ProjectileBehavior thisBullet = projectile.GetComponent<ProjectileBehavior>();
		if( thisBullet == null ){
			return;
		}
		
		thisBullet.enemyGroup = true;
		// speedScale multiplies whatever speed the recycled projectile holds.
		thisBullet.speed *= speedScale;
		
		Transform bulletTransform = projectile.transform;
		// Position and yaw around y are set before Revive; the pulse settings for bulletD are set
		// after it.
		bulletTransform.localPosition = point;
		bulletTransform.localEulerAngles = new Vector3( 0.0f, angle, 0.0f );
		thisBullet.Revive();
		if( projectileName == "bulletD" ){
			PulseBulletBehavior pulseBullet = projectile.GetComponent< PulseBulletBehavior >();
			pulseBullet.lifetime = this.pulseBulletLife;
			pulseBullet.maxScale = this.pulseBulletScale;
		}
		
		thisBullet.SetTempInvincibility(0.5f);//bad bullets firing from the player

	}
	
	//TRUST
	public virtual void FireWave( string projectileName, int bullets, float spread, float fireAngle, bool targetPlayer, bool fireClockwise ){
		if( targetPlayer ){
			fireAngle = GetAngleToPlayer(firingPoint);
		}
		
		float subAngle = spread/bullets;//really should call this partial angle
		
		for( int i = 0; i < bullets; i++ ){
			// Offsets use integer bullets/2: 5 bullets span -2..2 sub-angles around fireAngle,
			// while 4 bullets span -2..1.
			FireProjectileFromPoint( projectileName, fireAngle + (i - bullets/2)*subAngle, firingPoint );
		}
	}
	
	public virtual float GetAngleToPlayer(Vector3 point){
		
		float angleToPlayer = 0f;
		
		if(TSGSystem.player.transform.position == point){//if the distance between the two is zero, points the same direction as enemy
			angleToPlayer = 180.0f;
		}
		else{
			Vector3 toPlayerVec = Vector3.Normalize ( TSGSystem.player.transform.position - point );
			
			Vector2 toPlayerVec2_DEGREES = new Vector2 ( toPlayerVec.x, toPlayerVec.z );
			// Unsigned angle from +z, negated when the player is not at positive x: a player
			// straight at +x gives 90, one straight at -z gives -180.
			angleToPlayer = toPlayerVec2_DEGREES.x > 0 ? Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES):-Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES);
			
		}
		return angleToPlayer;
	}	
	
	public float GetNextFireTime(){
		return nextSequenceTime;
	}
	
}
