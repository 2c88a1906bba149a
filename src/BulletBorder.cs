/*
 * Removes whatever enters this trigger if it is a bullet, homing bullet, vortex, pickup or sticky
 * bullet. Components are checked in a fixed order and the first match ends the call, so an object
 * carrying two of them is handled only by the first; homing bullets and vortices are reached
 * through their collide helpers.
 */
using UnityEngine;

public class BulletBorder : MonoBehaviour {
	
	void OnTriggerEnter ( Collider other ){
		
		BasicBulletBehavior bullet = other.GetComponent< BasicBulletBehavior >();
		if( bullet != null ){
			bullet.StartDeath();
			return;
		}
		
		HomingBulletCollide homingBullet = other.GetComponent< HomingBulletCollide >();
		if( homingBullet != null ){
			homingBullet.hb.StartDeath();
			return;
		}
		
		VortexCollide vortex = other.GetComponent< VortexCollide >();
		if( vortex != null ){
			vortex.v.OnHitBulletBorder();
			return;
		}
		
		WeaponPickupBehavior weaponPickup = other.GetComponent< WeaponPickupBehavior >();
		if( weaponPickup != null ){
			weaponPickup.Kill();
			return;
		}
		
		HealthPickupBehavior healthPickup = other.GetComponent< HealthPickupBehavior >();
		if( healthPickup != null ){
			healthPickup.Kill();
			return;
		}
		
		SingleUsePickupBehavior singleUsePickup = other.GetComponent< SingleUsePickupBehavior >();
		if( singleUsePickup != null ){
			singleUsePickup.Kill();
			return;
		}
		
		StickyBulletBehavior stickyBullet = other.GetComponent< StickyBulletBehavior >();
		if( stickyBullet != null ){
			stickyBullet.Kill();
			return;
		}
		
	}
	
}
