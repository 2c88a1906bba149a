/*
 * Flags the player as touching the boss inside this trigger; isOn gates entering, not leaving.
 */
using UnityEngine;

public class BossPush : RecyclableBehavior {

	public bool isOn = true;
	
	void OnTriggerEnter ( Collider other ){
		if( other.tag == "player" && isOn ){
			TSGSystem.player.touchingBoss = true;
		}
	}
	
	void OnTriggerExit ( Collider other ){
		if( other.tag == "player" )		{
			TSGSystem.player.touchingBoss = false;
		}
	}
	
}
