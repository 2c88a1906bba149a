/*
 * Links a game object to the boss limb it belongs to.
 */
using UnityEngine;

public class BossBodyReference : MonoBehaviour {
	public BossLimbBehavior limb;
}
