/*
 * Spawns a random small, medium or large recycled obstacle just beyond the top camera edge at a
 * random x, then schedules the next one a random interval later. nextSpawn starts at zero, so
 * without Setup or SetSpawnRate spawning begins at once with zero intervals.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour 
{
	public float lastSpawnTime;
	public float spawnIntervalLow;
	public float spawnIntervalHigh;
	
	protected float nextSpawn;
	protected bool paused;

	public void Setup(float lowInterval, float highInterval)
	{				
		spawnIntervalLow = lowInterval;
		spawnIntervalHigh = highInterval;
		
		SetNextSpawn();
	}
	
	private void FixedUpdate()
	{
		if(Time.timeSinceLevelLoad > nextSpawn)
		{
			SpawnObstacle(Random.Range(0, 3));	
		}
	}
	
	private void SetNextSpawn()
	{
		lastSpawnTime = Time.timeSinceLevelLoad;
		// The upper bound is scaled by TSGSystem.difficulty * 0.5 + 0.75: with bounds 2 and 4 and
		// a difficulty of 1, the gap falls between 2 and 5 seconds.
		nextSpawn = lastSpawnTime + Random.Range (spawnIntervalLow, spawnIntervalHigh * (TSGSystem.difficulty * 0.5f + 0.75f));
	}
	
	private void SpawnObstacle(int size)
	{
		ObstacleBehavior obj;
		
		switch (size) 
		{
			case 0:
				obj = Recycler.RecyclePrefab("obstacleSmall") as ObstacleBehavior;
				break;
			case 1:
				obj = Recycler.RecyclePrefab("obstacleMed") as ObstacleBehavior;
				break;
			case 2:
				obj = Recycler.RecyclePrefab("obstacleLg") as ObstacleBehavior;
				break;
			default:
				obj = Recycler.RecyclePrefab("obstacleMed") as ObstacleBehavior;
				break;
		}		
		
		obj.transform.localPosition = new Vector3(Random.Range(TSGSystem.GetLeftCameraEdge() + obj.mySprite.width, TSGSystem.GetRightCameraEdge () - obj.mySprite.width),
													0, TSGSystem.GetTopCameraEdge () + obj.mySprite.height/2);
		obj.Revive();
		
		SetNextSpawn();
	}
	
	public void SetSpawnRate(float low, float high)
	{
		spawnIntervalLow = low;
		spawnIntervalHigh = high;
		
		SetNextSpawn();
	}
}
