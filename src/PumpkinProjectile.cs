/*
 * Pooled player projectile that flies straight at a fixed point, then deals area damage.
 * SetReferences sets that point, the blast radius and the layer mask. Callers set these before
 * reviving it, because the seek step reads them every physics step. OnRevived installs SeekEnemy
 * as that step. Near the target, Explode swaps in an empty step, plays "explode", damages every
 * collider on the mask inside the radius and sets dying. AnimCompleted then kills the projectile,
 * and OnKilled clears the step and hides the sprite.
 */
using UnityEngine;

public class PumpkinProjectile : ProjectileBehavior
{
    private Vector3 destinationPos;
    private float radius;
    private int enemyLayerMask;
    private delegate void CurrentUpdateEvent();
    /// <summary>
    /// The current per-physics-step routine: SeekEnemy while flying, EmptyUpdate after exploding,
    /// and null once killed.
    /// </summary>
    private event CurrentUpdateEvent UpdateEvent;

    public override void Awake()
    {
        base.Awake();
        speed = 600; //Very fast bullet
        damage = 10; //Small amount of damage
    }

    public void SetReferences(Transform pEnemyToSeek, float pRadius, int pEnemyLayerMask)
    {
        // Only the target's position at this moment is kept, so the pumpkin does not follow a
        // target that moves.
        destinationPos = pEnemyToSeek.position;
        radius = pRadius;
        enemyLayerMask = pEnemyLayerMask;
    }

    public void SetReferences(Vector3 pPositionToSeek, float pRadius, int pEnemyLayerMask)
    {
        destinationPos = pPositionToSeek;
        radius = pRadius;
        enemyLayerMask = pEnemyLayerMask;
    }

    private void FixedUpdate()
    {
        if(UpdateEvent != null)
        {
            UpdateEvent();
        }
    }

    public override void OnKilled()
    {
        UpdateEvent = null;
        mySprite.hidden = true;
    }

    public override void OnRevived()
    {
        UpdateEvent = SeekEnemy;
        // The player bullet layer is reapplied on each revive because the pooled object may have
        // been left on another layer.
        gameObject.layer = BulletGroundingManager.PLAYER_BULLET_LAYER;
        if (mySprite != null) {
            mySprite.SetDrawLayer(spriteManager.GetNextDrawLayer(0));
            mySprite.hidden = false;
            mySprite.PlayAnim("idle");
        }
        transform.localScale = new Vector3(scaleRes, scaleRes, scaleRes);
    }

    private void SeekEnemy()
    {
        Vector3 myPosition = transform.position;
        Vector3 relativeVector = destinationPos - myPosition;
        // Comparing squared distance avoids a square root; 199.8 is about 14.1 units. For example,
        // with speed 600 and a 0.02 s physics step, each move is 12 units. That is shorter than
        // the threshold, so the pumpkin lands inside it rather than stepping past the point.
        if (relativeVector.sqrMagnitude < 199.8f)
        {
            Explode();
        }
        else
        {
            transform.Translate(relativeVector.normalized * speed * Time.fixedDeltaTime);
        }

    }

    private void Explode()
    {
        // Switching to the empty step first stops further seeking, so the blast runs once.
        UpdateEvent = EmptyUpdate;
        mySprite.PlayAnim("explode");
        // Get every enemy in radius, and reduce their health
        Collider[] enemiesInRange = Physics.OverlapSphere(transform.position, radius, enemyLayerMask);
        for (int i = 0; i < enemiesInRange.Length; i++)
        {
            // Colliders with an EntityBehavior take the damage directly. Others are checked for a
            // BossLimbBehavior, and anything with neither is ignored.
            EntityBehavior eBehavior = enemiesInRange[i].GetComponent<EntityBehavior>();
            if (eBehavior != null)
            {
                eBehavior.ReduceHealth(damage);
            }
            else
            {
                BossLimbBehavior bLBehavior = enemiesInRange[i].GetComponent<BossLimbBehavior>();
                if (bLBehavior != null)
                {
                    bLBehavior.ReduceHealth(damage);
                }
            }
        }
        // AnimCompleted checks this state through IsDying when the explode animation ends, and
        // then kills the projectile.
        dying = true;
    }

    public override void AnimCompleted()
    {
        if (IsDying())
        {
            Kill();
        }
    }

    private void EmptyUpdate()
    {
        //Used for not updating, lol
    }
}
