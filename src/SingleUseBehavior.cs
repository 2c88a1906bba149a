/*
 * Base for one-shot player items: Awake takes the PlayerBehavior on the same object as owner, and
 * subclasses override OnPickedUp and UseItem.
 */
using UnityEngine;

public class SingleUseBehavior : MonoBehaviour {
	
	public string behaviorName;
	public string prefabTag;
	protected PlayerBehavior owner;

	[SerializeField]
	protected int countdownTimer;
	protected float durationTimer;

	public virtual void Awake() {
		owner = gameObject.GetComponent<PlayerBehavior>();
	}

	public virtual void OnPickedUp() {}

	public virtual void UseItem() {}

}
