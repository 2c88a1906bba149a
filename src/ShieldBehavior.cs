/*
 * A pooled shield that lasts durationTimer seconds after each revival and scales down damage from
 * chosen bullet tags.
 */
using UnityEngine;

public class ShieldBehavior : RecyclableBehavior {
	[SerializeField] private float damageReductionPercent;
	[SerializeField] private float durationTimer;
	[SerializeField] private string[] projectilesToShield;

	public virtual void InitializeShield() {
		// RemoveShield kills the shield after durationTimer seconds.
		Invoke("RemoveShield", durationTimer);
	}

	private void RemoveShield() {
		Kill();
	}

	public float ReduceDamage(string _bulletTag, float _incomingDamageAmount) {
		// A first entry of ALL applies the reduction to every tag.
		if(projectilesToShield[0] == "ALL") {
			// Example: with damageReductionPercent 0.25, 40 incoming damage becomes 30.
			return _incomingDamageAmount * (1 - damageReductionPercent);
		}

		for(int i = 0; i < projectilesToShield.Length; i++) {
			if(projectilesToShield[i] == _bulletTag) {
				return _incomingDamageAmount * (1 - damageReductionPercent);
			}
		}

		return _incomingDamageAmount;
	}

	public override void OnRevived ()
	{
		renderer.enabled = true;
		InitializeShield();
	}

	public override void OnKilled ()
	{
		renderer.enabled = false;
	}
}
