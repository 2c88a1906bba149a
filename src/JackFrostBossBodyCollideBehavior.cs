/*
 * Moves one boss limb on repeating 0.03 s timers and lets it hurt the player during a charge.
 * Apart drifts the limb away from the head. Shoot accelerates it toward the player until it leaves
 * the screen area. Back returns it to the position saved by SavePosition. ActivateDamage arms the
 * damage, and at most one hit lands per arming.
 */
using UnityEngine;
using System;

public class JackFrostBossBodyCollideBehavior : MonoBehaviour 
{
	public float damage = 2.5f;
	/// <summary>
	/// Paired with dealDamage: a hit is dealt only while dealDamage is true and this flag is false,
	/// and the hit sets this flag to true.
	/// </summary>
	private bool dealtDamageOnce = true;
	private bool dealDamage = false;
	public bool isLeft = true;
	public Transform thisLimb;
	public Transform head;
	
	private Vector3 toTarget;
	private float backSpeed = 9;
	private float additionalSlide;
	private float vel;
	private Vector3 origPos;
	private float counter;
	private float max;
	public BossBehavior parentBehavior;
	
	public void OnTriggerEnter(Collider o)
	{
		if(!dealDamage)
			return;
		
		PlayerBehavior p = o.GetComponent<PlayerBehavior>();
			
		if(p != null && !p.IsDying() && p.IsAlive() && !dealtDamageOnce)
		{
			p.ReduceHealth(damage);
			// Only deal damage once per run through
			dealtDamageOnce = true;
		}
	}
	
	public void SavePosition()
	{
		origPos = thisLimb.position;
	}
	
	public void ActionToTake(string action)
	{
		if(action == "Shoot")
		{
			CancelInvoke("Apart");
			CancelInvoke("Shake");
			additionalSlide = 0;
			float extra;
			if(head == thisLimb)
				extra = 0f;
			else
				extra = ((UnityEngine.Random.value * 100) / 2f) + 30;
			
			if(isLeft)
				toTarget = new Vector3((TSGSystem.player.transform.position.x - thisLimb.position.x) + extra, 0,
				TSGSystem.player.transform.position.z - thisLimb.position.z);
			else
				toTarget = new Vector3((thisLimb.position.x - TSGSystem.player.transform.position.x) - extra, 0,
				TSGSystem.player.transform.position.z - thisLimb.position.z);
			
			toTarget = toTarget.normalized;
			vel = 2f;
			ActivateDamage();
		}
		else if(action == "Apart")
		{
			if(head == thisLimb)
			{
				return;
			}
			
			if(isLeft)
				toTarget = new Vector3(thisLimb.position.x - head.position.x, 0,
				thisLimb.position.z - head.position.z);
			else
				toTarget = new Vector3(head.position.x - thisLimb.position.x, 0,
				thisLimb.position.z - head.position.z);
			
			toTarget = toTarget.normalized;
		}
		
		// The action string is used as the name of the method to repeat, so it must be Shoot or
		// Apart. The head returns early for Apart and never drifts.
		InvokeRepeating(action, 0, 0.03f);
	}
	
	public void ActivateDamage()
	{
		dealDamage = true;
		dealtDamageOnce = false;
	}
	
	public void Apart()
	{
		if(parentBehavior.IsDying())
			return;
		
		thisLimb.Translate(toTarget * 1f);
	}
	
	public void Shoot()
	{
		if(parentBehavior.IsDying())
			return;
		
		if(head != thisLimb)
			additionalSlide += UnityEngine.Random.value * 0.0002f;
		// Speed grows by 0.2 per tick from 2, so the tenth tick moves 4 units.
		vel += 0.2f;
		
		toTarget = new Vector3(toTarget.x + additionalSlide, 0, toTarget.z);
		toTarget = toTarget.normalized * vel;
		thisLimb.Translate(toTarget);
		
		// More than 250 units past a side edge, horizontal motion stops. More than 250 units past
		// the top or bottom edge, the limb turns back.
		if(thisLimb.position.x < TSGSystem.GetLeftCameraEdge() - 250f ||
		thisLimb.position.x > TSGSystem.GetRightCameraEdge() + 250f)
			toTarget.x = 0;
		
		
		if(thisLimb.position.z < TSGSystem.GetBottomCameraEdge() - 250f ||
		thisLimb.position.z > TSGSystem.GetTopCameraEdge() + 250f)
		{
			// Get back
			if(isLeft)
				toTarget = new Vector3(origPos.x - thisLimb.position.x, 0,
				origPos.z - thisLimb.position.z);
			else
				toTarget = new Vector3(thisLimb.position.x - origPos.x, 0,
				origPos.z - thisLimb.position.z);
			
			// max holds the return distance. Back then steps 9 units per tick and snaps to origPos
			// once it has covered that distance: 100 units takes 12 ticks.
			max = toTarget.magnitude;
			toTarget = toTarget.normalized;
			CancelInvoke("Shoot");
			InvokeRepeating("Back", 0, 0.03f);
			counter = 0;
		}
	}
	
	public void Back()
	{
		if(parentBehavior.IsDying())
			return;
		
		DeactivateDamage();
		thisLimb.Translate(toTarget * backSpeed);
		counter += backSpeed;
		if(counter >= max)
		{
			thisLimb.position = origPos;
			CancelInvoke("Back");
		}
	}
	
	public void DeactivateDamage()
	{
		dealDamage = false;
		dealtDamageOnce = true;
	}
}
