/*
 * Fires one pooled pulse projectile per call and logs a warning when the prefab lacks a
 * ProjectileBehavior. The projectile is marked player-owned and placed at the weapon's position
 * shifted along x by posOffset. Every name except "areaPulse" is also turned by angle plus
 * angleOffset and given a PulseBulletBehavior lifetime and maxScale. An "areaPulse" keeps its
 * rotation and pulse settings.
 */
using UnityEngine;

[RequireComponent(typeof(MusicBehavior))]
public class PulseGunBehavior : WeaponBehavior
{
    public override void Fire(string projectileName, float angle, float angleOffset, float posOffset, float duration, float projSize, int amount)
    {
            RecyclableBehavior b = Recycler.RecyclePrefab(projectileName);
            ProjectileBehavior bBehavior = b.GetComponent<ProjectileBehavior>();
            if (bBehavior == null)
            {
                Debug.Log("WARNING: PulseGunBehavior.Fire() tried to shoot a bullet type that didn't have a ProjectileBehavior attached.");
                return;
            }
            bBehavior.enemyGroup = false; // It's for the good guys!
            Transform bTransform = bBehavior.transform;
            bTransform.localPosition = new Vector3(transform.localPosition.x + posOffset,
                                                    transform.localPosition.y,
                                                    transform.localPosition.z);
            if (projectileName != "areaPulse")
            {
                bTransform.localEulerAngles = new Vector3(0, angle + angleOffset, 0);
                // maxScale is twice projSize, so projSize 1.5 gives 3.
                bBehavior.GetComponent<PulseBulletBehavior>().maxScale = projSize * 2;
                bBehavior.GetComponent<PulseBulletBehavior>().lifetime = duration;
            }
            bBehavior.Revive();
    }
}
