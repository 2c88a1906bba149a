/*
 * On pickup, sets the owner's shield to the string heatLampShield.
 */
using UnityEngine;

public class HeatLampBehavior : SingleUseBehavior {

	public override void Awake ()
	{
		base.Awake();
	}

	public override void OnPickedUp ()
	{
		owner.SetShield("heatLampShield");
	}
}
