using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class BulletShrinker : MonoBehaviour {

	// Used to name layer values to make layer intentions clear
	public enum layersEnum {
		/// <summary>
		/// Values are layer numbers, so the enum must stay in step with the project's layer setup.
		/// </summary>
		PLAYER_ONLY = 11,
		ENEMY_ONLY = 10,
		BOTH = 16
	}
	
	private bool detectEnemyBullets;
	private bool detectPlayerBullets;
	
	[SerializeField] private layersEnum layersToShrink = layersEnum.BOTH;
	[SerializeField] private float radius;	
	[SerializeField] private float shrinkFactor;
	[SerializeField] private string[] projectilesToShrink;
	
	private SphereCollider myCollider;
	
	void Awake () {
		myCollider = GetComponent<SphereCollider>();
		// The configured radius overrides whatever the sphere collider had in the scene.
		myCollider.radius = radius;
		
		// Only warns in the editor; a factor outside (0, 1] is still used as is, so 2 would grow
		// bullets.
		if(shrinkFactor > 1f || shrinkFactor <= 0f) {
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
				Debug.LogWarning("BulletShrinker.shrinkFactor on " + gameObject.name + " is not between 0 and 1 .. could have undesirable effects.");
			}
		}
		
		// Set layer detection flags from editor input
		switch(layersToShrink) {
			case layersEnum.BOTH:
				detectEnemyBullets = true;
				detectPlayerBullets = true;
				break;
			case layersEnum.PLAYER_ONLY:
				detectEnemyBullets = false;
				detectPlayerBullets = true;
				break;
			case layersEnum.ENEMY_ONLY:
				detectEnemyBullets = true;
				detectPlayerBullets = false;
				break;
			
		}
	}
	
	public bool ShouldShrinkBullet(ProjectileBehavior projectile) {
		
		// Check to see if we should be detecting bullets from that group
		if((projectile.enemyGroup && !detectEnemyBullets) ||
			(!projectile.enemyGroup && !detectPlayerBullets)) {
			return false;
		}
		
		// Check to see if the tag of the projectile is on our list
		string projectileTag = projectile.gameObject.tag;
		// Tag match is exact and case-sensitive; an empty list means nothing is ever shrunk.
		for(int i = 0; i < projectilesToShrink.Length; i++) {
			if(projectileTag == projectilesToShrink[i]) {
				return true;
			}
		}
		
		// Projectile shouldn't be changed
		return false;
	}

	public float GetShrinkFactor() {
		return shrinkFactor;
	}
}
