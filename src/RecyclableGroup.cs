/*
 * Holds recyclable members in two sets, living and dead, and is itself recyclable, so a whole
 * group can be pooled like its members. Members move between the sets through the OnMemberRevived
 * and OnMemberKilled callbacks, and killing the group kills and detaches every member. tempList is
 * a scratch snapshot that lets callers change the sets while looping over a copy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Provides model for containing RecyclableBehavior's into sets of living members or dead members, which are also 
/// recyclables so the group itself qualifies for a Recycler.
/// </summary>
public class RecyclableGroup : RecyclableBehavior
{		
	protected HashSet<RecyclableBehavior> deadMembers;
	protected HashSet<RecyclableBehavior> livingMembers;
	protected List<RecyclableBehavior> tempList;
	
	/// <summary>
	/// Stamped on every member revival; EnemyGroup times its refills and Train releases from it.
	/// </summary>
	protected float lastAddedTime;
	
    //--------------------------------------------------
	// 			 INIT AND UPDATE FUNCTIONS
	//--------------------------------------------------
	/// <summary>
	/// Initializes the <see cref="RecyclableGroup"/> class.
	/// </summary>
	public virtual void Awake()
	{
		deadMembers = new HashSet<RecyclableBehavior>();
		livingMembers = new HashSet<RecyclableBehavior>();
		tempList = new List<RecyclableBehavior>();
	}
	
	//--------------------------------------------------
	// 			 FUNCTIONS FROM RECYCLABLEBEHABIOR
	//--------------------------------------------------
	public override void OnKilled()
	{
		// Members are detached before Kill, so each is out of both sets and no longer linked to
		// this group when it dies.
		SetToList(livingMembers);	// Move all living members to 'tempList'
		
		// On each living member in 'tempList'
		foreach (RecyclableBehavior member in tempList)
		{
			RemoveMember(member);
			member.Kill();
		}
		
		SetToList(deadMembers);
		
		foreach (RecyclableBehavior member in tempList)
		{
			RemoveMember(member);
			member.Kill();
		}
		
		// Clean up
		deadMembers.Clear();
		livingMembers.Clear();
	}
	
	public virtual void OnMemberRevived(RecyclableBehavior member)
	{
		deadMembers.Remove(member);
		livingMembers.Add(member);
		
		lastAddedTime = Time.time;
	}
	
	public virtual void OnMemberKilled(RecyclableBehavior member)
	{
		// A member that dies after its group has died leaves the sets untouched.
		if(!IsAlive())
		{
			// WARNING; a member was killed when this was already dead
			Debug.Log("WARNING: an object was killed that was a member of a dead group.");
			return;
		}
		
		RemoveMember(member);
	}
	
	
	//--------------------------------------------------
	// 			 FUNCTIONS
	//--------------------------------------------------
	
	/// <summary>
	/// Adds the member, locks on to child, and updates pub/pri
	/// </summary>
	/// <param name='obj'>
	/// the individual member
	/// </param>
	public void AddMember(RecyclableBehavior obj)
	{		
		// Already added
		if(livingMembers.Contains(obj) || deadMembers.Contains(obj)) return;
		
		// A member goes into the set that matches its current state; the duplicate check above
		// keeps it out of both sets at once.
		if(obj.IsAlive())
		{
			livingMembers.Add(obj);
		}
		else
		{
			deadMembers.Add(obj);
		}
		
		obj.parentGroup = this;
		// World coordinates are reused as the local offset from the group, so a member at (10, 0,
		// 5) before joining ends up at (10, 0, 5) from the group's origin.
		Vector3 localPos = obj.transform.position;
		obj.transform.parent = transform;
		obj.transform.localPosition = localPos;
	}
	
	public void RemoveMember(RecyclableBehavior obj)
	{
		livingMembers.Remove(obj);
		deadMembers.Remove(obj);
		
		obj.parentGroup = null;
		obj.transform.parent = null;
	}
	
	protected RecyclableBehavior ReviveMember()
	{		
		// Get first member (in .Net, this should return a random member)
		foreach (RecyclableBehavior member in deadMembers)
		{
			// The loop stops at the first member, right after removing it; with no dead members
			// the result is null.
			deadMembers.Remove(member);
			member.Revive();
			
			return member;
		}
		
		return null;
	}
	
	protected void SetToList(HashSet<RecyclableBehavior> aSet)
	{
		tempList.Clear();
		
		foreach (RecyclableBehavior member in aSet)
		{
			tempList.Add(member);
		}
	}
}
