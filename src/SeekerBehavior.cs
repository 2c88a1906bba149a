/*
 * Fires a volley of amount pooled homing bullets. Each spawns at the weapon's position with x
 * shifted by posOffset plus a random jitter between -1 and 1. One bullet points at angle plus
 * angleOffset. Two bullets go to either side of angle. Three or more are spaced evenly around
 * angle.
 */
using UnityEngine;

[RequireComponent(typeof(MusicBehavior))]
public class SeekerBehavior : WeaponBehavior
{
    public override void Fire(string projectileName, float angle, float angleOffset, float posOffset, float duration, float projSize, int amount)
    {
        // Amount 2 gives a spread of 15, so the pair flies at -15 and +15 degrees. Amount 0 fires
        // nothing.
        float spread = 30f / amount;
        for (int i = 0; i < amount; ++i)
        {
            RecyclableBehavior b = Recycler.RecyclePrefab(projectileName);
            ProjectileBehavior bBehavior = b.GetComponent<HomingBulletBehavior>();
            if (bBehavior == null)
            {
                // A prefab without HomingBulletBehavior ends the whole volley, not just this
                // bullet.
                return;
            }
            bBehavior.enemyGroup = false; // It's for the good guys!
            Transform bTransform = bBehavior.transform;
            bTransform.localPosition = new Vector3(transform.localPosition.x + Random.value * 2 - 1 + posOffset,
                                                    transform.localPosition.y,
                                                    transform.localPosition.z);
            if (amount == 1)
            {
                bTransform.localEulerAngles = new Vector3(0, angle + angleOffset, 0);
            }
            else if (amount == 2)
            {
                bTransform.localEulerAngles = new Vector3(0, angle + (i * 2 - 1) * spread, 0);
            }
            else
            {
                // Spreads around the base angle; with amount 3 the spread is 10, giving -10, 0
                // and 10 degrees.
                bTransform.localEulerAngles = new Vector3(0, angle + (i - (amount - 1) / 2f) * spread, 0);
            }
            bBehavior.editScale = projSize;
            bBehavior.Revive();
        }
    }
}
