using UnityEngine;

/// <summary>
/// On a homing shot's child collider: points back to the shot and hands it what the child
/// touches.
/// </summary>
public class HomingBulletCollide : MonoBehaviour
{
	public HomingBulletBehavior hb;

	void Awake()
	{
		hb = transform.parent.GetComponent<HomingBulletBehavior>();
	}

	void OnTriggerEnter(Collider other)
	{
		hb.OnChildTrigger(other);
	}
}
