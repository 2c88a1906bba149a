using UnityEngine;

/// <summary>
/// The layers projectiles live on. Recycler's containers put enemy projectiles on 10 and friendly
/// ones on 11; a bullet that changes sides moves to the other of the two.
/// </summary>
public class BulletGroundingManager
{
	public const int ENEMY_BULLET_LAYER = 10;
	public const int PLAYER_BULLET_LAYER = 11;
	public const int STICKY_BULLET_LAYER = 15;
	public const int DEATHBALL_BULLET_LAYER = 16;
}
