using UnityEngine;

/// <summary>
/// Single-use pickup that counts down a random 2 to 4 seconds, then lobs a pumpkin at the best
/// enemy cluster, or at a random point ahead of the player if none qualifies.
/// </summary>
public class PumpkinCatapultBehavior : SingleUseBehavior
{
    private Transform enemyToSeek;
    private int enemyLayerMask;
    private CountdownBehavior countdownObject;
    private CountdownBehavior countdownCounter;
    private GameObject playerObject;
    private int radius = 125;//maximum range lol

    public override void Awake()
    {
        base.Awake();
        // Scales the blast radius with the platform; at a scale of 2 the 125 becomes 250.
        radius = (int)(radius * TSGSystem.platformSizeScale);
        behaviorName = "PumpkinCatapult";
        prefabTag = "pumpkinProjectile";
        int stalkerLayer = LayerMask.NameToLayer("Stalker_Enemy");
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        // Each layer index becomes one bit, so the mask can feed OverlapSphere and match only
        // these two layers.
        int enemyLayerBit = 1 << enemyLayer;
        int stalkerLayerBit = 1 << stalkerLayer;
        enemyLayerMask = enemyLayerBit | stalkerLayerBit; // Combine with the bitwise OR to create the Enemies-only collision mask
    }

    public override void OnPickedUp()
    {
        // Random.Range on ints excludes the upper bound, so the timer is 2, 3 or 4.
        int randomTimer = Random.Range(2, 5);
        countdownTimer = randomTimer;
        countdownObject = Recycler.RecyclePrefab("countdownBubble").GetComponent<CountdownBehavior>(); // Recycle the countdown object
        countdownObject.Revive(); // Has to be revived to work because the auto revive setting is turned off
        Vector3 myRot = transform.eulerAngles;
        // The bubble is parented with both rotations at zero so its local offset is not skewed by
        // our current rotation; the rotation is restored afterwards.
        transform.eulerAngles = new Vector3(0, 0, 0); // Reset our current rotation before changing parents
        countdownObject.transform.eulerAngles = new Vector3(0, 0, 0); // Also reset its current rotation before changing parents
        countdownObject.transform.parent = transform; // we want it to look at its parent so that its relative transforms are proper
        // The offset is applied in world space after parenting, so the bubble always sits 85 left
        // of and 35 in front of this pickup.
        countdownObject.transform.position = transform.position - new Vector3(85, 0, -35); //set pos after we set the parent
        transform.eulerAngles = myRot; // Change back to the original rotation
        foreach (Transform child in countdownObject.transform) // Because of z sorting issues, we have to set the count to be a little higher than everything else
        {
            child.GetComponent<CountdownBehavior>().MoveCounterSpriteToFront();
        }
        countdownObject.UpdateCounters(randomTimer); // Set the starting point for the counter
        // Ticks once a second, first tick one second after pickup, so a timer of 3 fires on the
        // third tick.
        InvokeRepeating("Countdown", 1.0f, 1);
    }

    private void Countdown()
    {
        countdownTimer = countdownTimer - 1;
        countdownObject.UpdateCounters(countdownTimer); // tell our countdown object to update to the new time
        // The timer starts at 2 or more and drops by one per tick, so it reaches exactly zero and
        // the invoke is always cancelled.
        if (countdownTimer == 0) // we're times up so shoot our pumpkin
        {
            CancelInvoke("Countdown"); // cancel out our countdown
            countdownObject.Kill(); // Remove the countdown object
            UseItem();
        }
    }

    public override void UseItem()
    {
        // May be null when no enemy is ahead and on screen; ShootPumpkin handles both cases.
        enemyToSeek = FindBestEnemy();
        ShootPumpkin();
    }

    private void ShootPumpkin()
    {
        // Recycle a pumpkin regardless of whether or not we have an enemy target
        if (enemyToSeek != null)
        {
            RecyclableBehavior pumpkin = Recycler.RecyclePrefab(prefabTag); // Recycle a pumpkin
            PumpkinProjectile pumpkinBehavior = pumpkin.GetComponent<PumpkinProjectile>();
            if (pumpkinBehavior == null)
            {
                return;
            }
            pumpkinBehavior.enemyGroup = false; // It's for the good guys!
            Transform bTransform = pumpkinBehavior.transform;
            // Copies local, not world, position, so the pumpkin and this pickup are assumed to
            // share a parent space.
            bTransform.localPosition = transform.localPosition;
            pumpkinBehavior.SetReferences(enemyToSeek, radius, enemyLayerMask);
            pumpkinBehavior.Revive();
        }
        else
        {
            RecyclableBehavior pumpkin = Recycler.RecyclePrefab(prefabTag); // Recycle a pumpkin
            PumpkinProjectile pumpkinBehavior = pumpkin.GetComponent<PumpkinProjectile>();
            if (pumpkinBehavior == null)
            {
                return;
            }
            pumpkinBehavior.enemyGroup = false; // It's for the good guys!
            Transform bTransform = pumpkinBehavior.transform;
            bTransform.localPosition = transform.localPosition;
            // The int overload of Random.Range is used, so X is a whole number in -120 to 119 and
            // Y one in 150 to 449.
            float randomXOffset = Random.Range(-120, 120); // Create a random offset for where the pumpkin will explode
            float randomYOffset = Random.Range(150, 450); // also a random y offset
            playerObject = TSGSystem.player.gameObject; // Get the player object
            Vector3 playerPosition = playerObject.transform.position; // Get the player's position for good measure
            // Subtracts the X offset and adds the Y offset to Z, placing the target ahead of the
            // player; e.g. with the player at (0,0,0), offsets 40 and 300 give (-40,0,300).
            Vector3 randomPosition = new Vector3(playerPosition.x - randomXOffset,
                                            playerPosition.y,
                                            playerPosition.z + randomYOffset); // Offset the player's position by these values
            pumpkinBehavior.SetReferences(randomPosition, radius, enemyLayerMask); // Use this random position instead of the enemy position
            pumpkinBehavior.Revive();
        }
    }

    // This function is responsible for finding the nearest enemy with the most surrounding enemies
    private Transform FindBestEnemy()
    {
        // Container index 9 is taken to hold one child per enemy category, each parenting live
        // enemies.
        Transform parentArray = Recycler.parentContainers[9].transform; // Grab the parent object
        // Children are copied into arrays first so the count is fixed before scoring.
        Transform[] enemyCategories = new Transform[parentArray.GetChildCount()]; // Create an array the size of all the enemy children
        int counter = 0;
        foreach (Transform parent in parentArray) // We only need the parents of the enemies
        {
            enemyCategories[counter] = parent; // Set the parent object
            counter++;
        }
        // Create a larger array that can take every child
        counter = 0;
        for (int i = 0; i < enemyCategories.Length; i++)
        {
            counter = counter + enemyCategories[i].GetChildCount();
        }
        Transform[] enemyArray = new Transform[counter];
        counter = 0;
        foreach (Transform enemyArrays in enemyCategories) // Loops through each array
        {
            foreach (Transform enemy in enemyArrays) // Loops through
            {
                enemyArray[counter] = enemy;
                counter++;
            }
        }
        Transform bestEnemy = null;
        int surroundingEnemyCounter = 0;
        int timesEnemyWasFound = 0;
        for (int i = 0; i < enemyArray.Length; i++)
        {
            // Compares local z, so enemies and this pickup must share a coordinate space for "in
            // front" to hold.
            bool isInFront = enemyArray[i].localPosition.z >= transform.localPosition.z; // (z coordinate)
            // Because we're relatively close, being off screen is still a valid factor
            if (isInFront && !enemyArray[i].GetComponent<EnemyBehavior>().IsOffScreen()) // Only search for enemies ahead of us and on screen
            {
                // A boss wins outright and ends the search, even over a larger cluster found
                // earlier.
                if (enemyArray[i].GetComponent<BossBehavior>() != null) // If it's a boss, we set it as our target
                {
                    bestEnemy = enemyArray[i];
                    break;
                }
                // Find a lot of enemies regardless of whether or not they're on screen using OverlapSphere
                surroundingEnemyCounter = Physics.OverlapSphere(enemyArray[i].position, radius, enemyLayerMask).Length;
                // Strictly greater, so on a tie the first enemy found keeps the slot.
                if (timesEnemyWasFound < surroundingEnemyCounter)
                {
                    timesEnemyWasFound = surroundingEnemyCounter;
                    bestEnemy = enemyArray[i];
                }
            }
        }
        return bestEnemy;
    }
}
