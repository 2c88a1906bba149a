/*
 * Drives an enemy that hovers at a set distance from the player, teleports on move actions and
 * fires shots angled away from the player. FixedUpdate builds a velocity that carries over between
 * frames. It adds distance zones, side pushes away from touching stalker enemies and a sideways
 * push once the player is past, then caps the velocity and applies it. OnMoveAction starts a
 * teleport animation and sets blinking, which freezes movement until AnimCompleted moves the enemy
 * to a random spot in the upper half of the camera view. The trigger callbacks keep the set of
 * touching stalkers that FixedUpdate reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlinkingEnemyBehavior : EnemyBehavior {
	
	//distance away from player the enemy will hover
	public float hoverDistance = 40.0f;
	
	public float maxSpeed = 100.0f;
	
	/// <summary>
	/// Soft cap for the two near zones in FixedUpdate; going over it only damps the velocity, while
	/// the hard cap is maxSpeed.
	/// </summary>
	float maxSpeedWhenNear = 60.0f;//not serialized - too many args to justify
	
	public float acceleration = 200.0f;
	
	/// <summary>
	/// Carried across frames, so each zone adds to or damps the previous velocity rather than
	/// setting it.
	/// </summary>
	public Vector3 moveVel = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// Stalker enemies currently inside this enemy's trigger; repeated enters of the same stalker
	/// are stored once.
	/// </summary>
	HashSet< StalkerEnemyBehavior > touchedEnemies;
	
	/// <summary>
	/// True from OnMoveAction until the teleport animation completes; while set the enemy does not
	/// translate and plays no hit animation.
	/// </summary>
	bool blinking;
	
	Transform myTransform;
	
	public override void Awake(){

		base.Awake();
		
		myTransform = this.transform;
		
		moveVel = Vector3.zero;
		
		touchedEnemies = new HashSet< StalkerEnemyBehavior >();
		
		// Distances, speeds and accelerations are scaled by scaleRes once here; the zone widths of
		// 25 and 50 and the side pushes in FixedUpdate are not scaled.
		hoverDistance *= scaleRes;
		maxSpeed *= scaleRes;
		acceleration *= scaleRes;
		maxSpeedWhenNear *= scaleRes;
		
	}
	
	
	//TRUST
	public override void FixedUpdate (){
		
		if( IsDying() ){
			return;
		}
		
		Vector3 playerPos = TSGSystem.player.transform.position;
		// Flatten to this enemy's height so distance is measured in the XZ plane only.
		playerPos.y = myTransform.position.y;
		
		Vector3 toVector = playerPos - myTransform.position;
		float distance = toVector.magnitude;
		// distance is taken before this offset, so the zones use the true distance while the
		// steering direction aims 150 units ahead of the player in z.
		toVector+= new Vector3(0.0f, 0.0f, 150.0f) * scaleRes;//prevent situation where enemy slows down and never attacks because player is directly ahead
		toVector.Normalize();
		Vector3 toPlayerUnit = toVector;
		
		//blinking enemy is invincible when blinking from one place to the next
		if( !IsLeaving() ){//just in case it happens as it blinks when trying to leave
			if (distance < hoverDistance )
			{
				// Inside the hover ring it pushes away, harder the closer it gets: at half the
				// hover distance the factor is 8*(1-0.5) = 4 times acceleration, at the ring edge
				// it is 0, and the result is then damped by 10%.
				moveVel +=  -toPlayerUnit*acceleration*(8.0f*(1.0f - (distance/hoverDistance))) * Time.deltaTime;
				moveVel *= 0.9f;
			}
			else if (distance < hoverDistance + 25.0f)
			{
				// Within 25 units past the ring it approaches at half acceleration, damping by 10%
				// per step while above maxSpeedWhenNear.
				moveVel += toPlayerUnit * acceleration/2.0f * Time.deltaTime;
				if (moveVel.magnitude > maxSpeedWhenNear){
					moveVel *= 0.90f;
				}
			}
			else if(distance < hoverDistance + 50.0f){
				// Between 25 and 50 units out it approaches at full acceleration with a gentler
				// 2.5% damping.
				moveVel += toPlayerUnit * acceleration * Time.deltaTime;
				if (moveVel.magnitude > maxSpeedWhenNear){
					moveVel *= .975f;
				}
			}
			else {
				// Far away it closes in at triple acceleration with no soft cap.
				moveVel += toPlayerUnit * acceleration*3.0f * Time.deltaTime;
			}
		}
		
		if(touchedEnemies.Count > 0){
		
			// Perpendicular to the steering direction in the XZ plane: (x, z) becomes (z, -x).
			Vector3 toLeftVector =  new Vector3(toVector.z, 0.0f, -toVector.x);
			Vector3 toCollideWithVector;
			
			float leftorRightVecScale;
			Vector3 resultVector;
			
			foreach(StalkerEnemyBehavior enemy in touchedEnemies){
				
				toCollideWithVector = enemy.transform.position - myTransform.position;
				
				leftorRightVecScale = Vector3.Dot(toCollideWithVector, toLeftVector);
				
				// Pushes toward whichever side the stalker is not on: a positive dot means the
				// stalker lies along toLeftVector, so the push goes the other way.
				resultVector = leftorRightVecScale > 0 ? -toLeftVector:toLeftVector;
				
				moveVel += resultVector * 400.0f*Time.deltaTime;
			}
		}
		
		// toVector still holds the z offset, so this is true when the player's z plus that offset
		// is above the enemy's z.
		if( Vector3.Dot(toVector, new Vector3(0.0f, 0.0f, 1.0f)) > 0.0f  && !IsLeaving() ){//force enemy to go around player when player has cleared enemy vertically
			 
			// Both branches push sideways at 1500 per second squared; with the target at x <= 0
			// relative to the enemy the push gains +x, otherwise -x, so the enemy moves away from
			// the player's side.
			if( Vector3.Dot(toVector, Vector3.right) <= 0 ){//bheavior changes hemephere to hemephere
				Vector3 toLeftVector =  new Vector3(toVector.z, 0.0f, -toVector.x);
				moveVel += toLeftVector * 1500.0f*Time.deltaTime;
			}
			else{
				Vector3 toLeftVector =  new Vector3(-toVector.z, 0.0f, toVector.x);
				moveVel += toLeftVector * 1500.0f*Time.deltaTime;
			}
		}
		
		
		
		if( IsLeaving() ){
			// While leaving it accelerates straight away along the steering direction; the zone
			// and go-around pushes above are skipped.
			moveVel += toPlayerUnit*acceleration*Time.deltaTime*-1.0f;
		}
		
		// Rescales to maxSpeed keeping the direction, e.g. a velocity of length 150 with maxSpeed
		// 100 becomes length 100.
		if( moveVel.magnitude > maxSpeed ){//cap acceleration
			Vector3 dirVec = moveVel;
			dirVec.Normalize();
			dirVec *= maxSpeed;
			moveVel = dirVec;
		}
		
		// Velocity keeps building during a blink but is only applied once blinking clears.
		if(!blinking){
			myTransform.Translate(moveVel*Time.deltaTime);
		}
		
		// The base update runs after movement, and not at all while dying because of the early
		// return.
		base.FixedUpdate();
		
	}
	
	//TRUST
	public override void OnMoveAction( ActionBlueprint action ){
		if( IsLeaving() || IsDying() ){
			return;
		}
		
		// Only starts the animation; the position jump happens in AnimCompleted when it finishes.
		mySprite.PlayAnim("teleport");
		blinking = true;
	}
	
	//TRUST
	public override void OnShootAction( ActionBlueprint action ){
		if(TSGSystem.player.transform.position == transform.position){//if the distance between the two is zero, points the same direction as enemy
			FireProjectile(action, 180.0f);
		}
		else{
			//code to prevent enemy firing directly at the player
			Vector3 toPlayerVec = Vector3.Normalize ( TSGSystem.player.transform.position - transform.position );
			
			Vector2 toPlayerVec2_DEGREES = new Vector2 ( toPlayerVec.x, toPlayerVec.z );
			// Random.Range with ints excludes the upper bound, so this picks 0 or 1: the shot goes
			// 20 degrees to one side or the other of the signed angle to the player, measured from
			// +z and negative when the player is not at positive x.
			if( Random.Range(0, 2) == 0){
				FireProjectile(action, toPlayerVec2_DEGREES.x > 0 ? Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES) - 20.0f:-Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES) - 20.0f );
			}
			else{
				FireProjectile(action, toPlayerVec2_DEGREES.x > 0 ? Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES) + 20.0f:-Vector2.Angle(Vector2.up, toPlayerVec2_DEGREES) + 20.0f );
			}
		}
	}
	
	//TRUST
	public void OnTriggerEnter( Collider other ){
		
		StalkerEnemyBehavior stalker = other.GetComponent<StalkerEnemyBehavior>();
		if( stalker != null ){
			touchedEnemies.Add(stalker);
		}
	}
	
	//TRUST
	public override void OnRevived (){
		base.OnRevived ();
		// Cleared on revive so stalkers touched before recycling stop pushing this enemy.
		touchedEnemies.Clear();
	}
	
	//TRUST
	public void OnTriggerExit( Collider other ){
		// A collider without a stalker removes nothing from the set.
		touchedEnemies.Remove(other.GetComponent<StalkerEnemyBehavior>());
	}
	
	//TRUST
	public override void ReduceHealth( float amount ){
		if( IsDying() || IsOffScreen() || invincible ){
			return;
		}
		
		base.ReduceHealth( amount );
		
		// Skipped while blinking so the teleport animation is not replaced.
		if( !blinking ){
			mySprite.PlayAnim("hit");
		}
		
		if( health <= 0 ){
			if( !respawn ){
				musicBehavior.Stop();
			}
			TSGSystem.player.ModifyScore(pointsWorth, true);
			TSGSystem.player.ModifyKill();
			StartDeath();
		}
	}
	
	//TRUST
	public override void AnimCompleted (){
		if( IsDying() ){
			// Clears dying first; the enemy then either respawns with full health or is removed
			// with Kill.
			dying = false;
			if( respawn && !leaving ){
				health = maxHealth;
				// Respawns on a new path node built from two random spawn values, back on layer 9.
				MovementPathNode nodeToNextPath = new MovementPathNode(0, 0, GetRandomSpawn(), GetRandomSpawn(), 0);
				SetupNextMoveFromPathNode( nodeToNextPath, true );
				gameObject.layer = 9;
				if(mySprite != null && respawn && IsOffScreen()){
					StartCoroutine(AnimateOnRespawn()); 
				}
			}
			else{
				Kill();
			}
		}
		else if( blinking && !IsDying() && !IsLeaving() ){
			// Teleport: x anywhere across the camera width and z in the upper half of the view,
			// e.g. bottom 0 and top 100 gives z between 50 and 100; y is kept.
			myTransform.position = new Vector3(TSGSystem.GetLeftCameraEdge() + (TSGSystem.GetRightCameraEdge() - TSGSystem.GetLeftCameraEdge())*Random.value,
												myTransform.position.y, 
												TSGSystem.GetBottomCameraEdge() + ((TSGSystem.GetTopCameraEdge() - TSGSystem.GetBottomCameraEdge())*0.5f + (TSGSystem.GetTopCameraEdge() - TSGSystem.GetBottomCameraEdge())*0.5f*Random.value) );
			// blinking clears after the move, so FixedUpdate resumes translation from the new
			// spot.
			StartCoroutine(AnimateOnRespawn());
			blinking = false;
		}
		else{
			mySprite.PlayAnim("idle");
		}
	}
}
