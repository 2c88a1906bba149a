/*
 * Fires one pooled projectile per call and skips prefabs without a ProjectileBehavior. The
 * projectile is marked player-owned and placed at the weapon's position shifted along x by
 * posOffset. It is turned by angle plus angleOffset about y, gets projSize as editScale, and is
 * revived. Duration and amount are not used.
 */
using UnityEngine;

[RequireComponent(typeof(MusicBehavior))]
public class RavenGunBehavior : WeaponBehavior
{
    public override void Fire(string projectileName, float angle, float angleOffset, float posOffset, float duration, float projSize, int amount)
    {
            RecyclableBehavior b = Recycler.RecyclePrefab(projectileName);
            ProjectileBehavior bBehavior = b.GetComponent<ProjectileBehavior>();
            if (bBehavior == null)
            {
                return;
            }
            bBehavior.enemyGroup = false; // It's for the good guys!
            Transform bTransform = bBehavior.transform;
            bTransform.localPosition = new Vector3(transform.localPosition.x + posOffset,
                                                    transform.localPosition.y,
                                                    transform.localPosition.z);
            bTransform.localEulerAngles = new Vector3(0, angle + angleOffset, 0);
            bBehavior.editScale = projSize;
            bBehavior.Revive();
    }
}
