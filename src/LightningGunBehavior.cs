/*
 * Fires one pooled chaining bullet per call, and skips prefabs that lack a ChainingBulletBehavior.
 * The bullet is marked player-owned and its LIFETIME is set to the duration in seconds. It is
 * placed at the weapon's position shifted along x by posOffset, turned by angle plus angleOffset
 * about y, and revived. projSize and amount are not used.
 */
using UnityEngine;

[RequireComponent(typeof(MusicBehavior))]
public class LightningGunBehavior : WeaponBehavior
{
    public override void Fire(string projectileName, float angle, float angleOffset, float posOffset, float duration, float projSize, int amount)
    {
            RecyclableBehavior b = Recycler.RecyclePrefab(projectileName);
            ChainingBulletBehavior bBehavior = b.GetComponent<ChainingBulletBehavior>();
            if (bBehavior == null)
            {
                return;
            }
            bBehavior.enemyGroup = false; // It's for the good guys!
            bBehavior.LIFETIME = duration;
            Transform bTransform = bBehavior.transform;
            bTransform.localPosition = new Vector3(transform.localPosition.x + posOffset,
                                                    transform.localPosition.y,
                                                    transform.localPosition.z);
            bTransform.localEulerAngles = new Vector3(0, angle + angleOffset, 0);
            bBehavior.Revive();
    }
}
