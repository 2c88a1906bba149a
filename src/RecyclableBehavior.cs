/*
 * Base for pooled objects whose Revive and Kill calls go through Recycler; subclasses put their
 * own reset logic in the OnRevived and OnKilled hooks.
 */
using UnityEngine;

public abstract class RecyclableBehavior : MonoBehaviour {
	public RecyclableGroup parentGroup;
	public float lastAliveTime;
	public Sprite mySprite;
	public bool alive = true;
	
	public void Revive() {
		Recycler.ReviveRecyclable(this);
	}

	public void Kill() {
		Recycler.KillRecyclable(this);
	}
	
	public virtual void OnRevived() {}
	public virtual void OnKilled() {}
	
	public bool IsAlive() {
		return alive;
	}
	public float GetLastAliveTime() {
		return lastAliveTime;
	}
}
