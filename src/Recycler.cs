/*
 * Keeps reusable game objects in static pools so they are deactivated and reused instead of
 * destroyed and recreated. Setup builds pools keyed by prefab tag from prefabList and the
 * Resources folder Prefabs/MustLoadables. It also builds fixed pools keyed by group type and
 * creates one container per layer. RecyclePrefab and RecycleGroup take a dead instance out of its
 * pool, first creating and killing a new one when the pool is empty. The returned instance stays
 * inactive until ReviveRecyclable activates it, adds it to its living pool and parents it.
 * KillRecyclable reverses this, moving the object back to the dead pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Recycler{
	
	/// <summary>
	/// Set only at the end of a Setup that completes and cleared by Disable; it stops a second
	/// Setup from rebuilding the pools and containers.
	/// </summary>
	private static bool initialized = false;
	
	/// <summary>
	/// Inactive instances per prefab tag, filled by KillRecyclable and emptied by GetDeadObject or
	/// ReviveRecyclable. A tag needs an entry here before it can be recycled.
	/// </summary>
	private static Dictionary<string, HashSet<RecyclableBehavior>> deadObjectPoolDict;
		
	private static Dictionary<string, HashSet<RecyclableBehavior>> livingObjectPoolDict;
	
	/// <summary>
	/// Keyed by exact runtime type, so only the types registered in Setup have pools.
	/// </summary>
	private static Dictionary<Type, HashSet<RecyclableGroup>>	deadGroupPoolDict;
		
	private static Dictionary<Type, HashSet<RecyclableGroup>>	livingGroupPoolDict;
	
	/// <summary>
	/// Indexed by layer number. Setup fills only slots 8 (dead objects) through 14 and leaves the
	/// other slots of the 20 null.
	/// </summary>
	public static Transform[] parentContainers;
	
	public static Dictionary<string, GameObject> prefabMap;
	
	/// <summary>
	/// Setup reads this list, so SetPrefabLinks must be called before Setup; a null list makes
	/// Setup's foreach throw.
	/// </summary>
	public static GameObject[] prefabList;
	
	public Recycler(){}
	
	//Grabs a stopped object of tag prefabTag from the object pool and returns it.
	public static RecyclableBehavior RecyclePrefab(string prefabTag){
		HashSet<RecyclableBehavior> bhSet;
		try{
			bhSet = deadObjectPoolDict[prefabTag];
		}
		catch{
			Debug.Log("WARNING: the prefab tag ''" + prefabTag + "'' passed into Recycler.RecyleObject() is not recognized.");
			return null;
		}
		
		// Empty pool: make a new instance and mark it alive so KillRecyclable accepts it. Killing
		// it files it in this same set, because its tag equals the prefab tag used as the key.
		if(bhSet.Count == 0){
			GameObject prefab;
			try{
				prefab = prefabMap[prefabTag];
			}	
			catch{
				Debug.Log( "ERROR: there are no prefabs registered with the tag ''" + prefabTag + "''.");
				return null;
			}
			GameObject newObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
				
			RecyclableBehavior bh = newObj.GetComponent<RecyclableBehavior>();
			bh.alive = true;
			KillRecyclable(bh);
		}
		
		// The returned object is removed from the dead set but not revived. It is inactive, under
		// the dead container, and in neither set until ReviveRecyclable.
		RecyclableBehavior recycledObj = GetDeadObject(bhSet);
		
		return recycledObj;
	}
	
	public static T RecycleGroup<T>() where T : RecyclableGroup{
		Type t = typeof(T);
		HashSet<RecyclableGroup> bsSet;
		try{
			bsSet = deadGroupPoolDict[t];
		}
		catch{
			Debug.Log("WARNING: the group type ''" + t.Name + "'' passed into Recycler.RecyleGroup() is not recognized.");
			return null;
		}
		
		if(bsSet.Count == 0){
			// The GameObject constructor with a type attaches a new T component, so groups need no
			// prefab. KillRecyclable then files it by its exact type into bsSet.
			RecyclableGroup bs = new GameObject(t.Name, t).GetComponent<T>();
			
			bs.alive = true;
			KillRecyclable(bs);
		}
		
		RecyclableGroup recycledObj = GetDeadGroup(bsSet);
		
		return recycledObj as T;
	}
	
	public static void SetPrefabLinks(GameObject[] prefabs){
		prefabList = prefabs;
	}
	
	/// <summary>
	/// Uses the dictionaries created by Setup, so it works only after Setup. A tag that is already
	/// registered makes Dictionary.Add throw.
	/// </summary>
	public static void SetPrefabLink(GameObject prefab){
		//Handle error cases
		if(prefab == null) return;
			
		//Configure our prefab
		prefabMap.Add(prefab.tag, prefab.gameObject);
		deadObjectPoolDict.Add(prefab.tag, new HashSet<RecyclableBehavior>());
		livingObjectPoolDict.Add(prefab.tag, new HashSet<RecyclableBehavior>());
	}
	
	//The game scenes should call Recycler.Setup() at th start.
	public static void Setup(){
		if(initialized){
			Debug.Log("ERROR: ProjectileManager.Setup() has already been called.");
			return;
		}
		
		deadObjectPoolDict = new Dictionary<string, HashSet<RecyclableBehavior>>();
		livingObjectPoolDict = new Dictionary<string, HashSet<RecyclableBehavior>>();
		deadGroupPoolDict = new Dictionary<Type, HashSet<RecyclableGroup>>();
		livingGroupPoolDict = new Dictionary<Type, HashSet<RecyclableGroup>>();
		
		// Group pools are fixed here; RecycleGroup with any other type logs a warning and returns
		// null.
		deadGroupPoolDict.Add(typeof(EnemyGroup), new HashSet<RecyclableGroup>());
		livingGroupPoolDict.Add(typeof(EnemyGroup), new HashSet<RecyclableGroup>());
		
		deadGroupPoolDict.Add(typeof(BitmapText), new HashSet<RecyclableGroup>());
		livingGroupPoolDict.Add(typeof(BitmapText), new HashSet<RecyclableGroup>());
		
		deadGroupPoolDict.Add(typeof(WavyBitmapText), new HashSet<RecyclableGroup>());
		livingGroupPoolDict.Add(typeof(WavyBitmapText), new HashSet<RecyclableGroup>());		
		
		prefabMap = new Dictionary<string, GameObject>();
		parentContainers = new Transform[20];

		parentContainers[8] = new GameObject("___Dead Recyclables___").transform;
		parentContainers[9] = new GameObject("___Enemy Groups___").transform;
		parentContainers[10] = new GameObject("___Enemy Projectiles___").transform;
		parentContainers[11] = new GameObject("___Friendly Projectiles___").transform;
		parentContainers[12] = new GameObject("___Powerups___").transform;
		parentContainers[13] = new GameObject("___Player___").transform;
		parentContainers[14] = new GameObject("___GUI___").transform;

		// Gives each container the layer equal to its index, e.g. ___GUI___ gets layer 14; null
		// slots are skipped.
		for(int x = 0; x < parentContainers.Length; x++){
			if(parentContainers[x] != null)
				parentContainers[x].gameObject.layer = x;
		}
		
		// Tags must be unique across prefabList and MustLoadables. A repeated tag makes
		// Dictionary.Add throw and stops Setup before initialized is set.
		foreach(GameObject prefab in prefabList){
			//Handle error cases
			if(prefab == null) continue;
			
			//Configure our prefab
			prefabMap.Add(prefab.tag, prefab.gameObject);
			deadObjectPoolDict.Add(prefab.tag, new HashSet<RecyclableBehavior>());
			livingObjectPoolDict.Add(prefab.tag, new HashSet<RecyclableBehavior>());
		}
		
		//Load Objects that we must always have on hand from the Resources/Prefabs/MustLoadables folder.
		UnityEngine.Object[] mustLoadables = Resources.LoadAll("Prefabs/MustLoadables", typeof(RecyclableBehavior));
		
		foreach(RecyclableBehavior mustLoadable in mustLoadables){
			//Handle error cases
			if(mustLoadable == null) continue;
			
			//Configure our prefab
			prefabMap.Add(mustLoadable.tag, mustLoadable.gameObject);
			deadObjectPoolDict.Add(mustLoadable.tag, new HashSet<RecyclableBehavior>());
			livingObjectPoolDict.Add(mustLoadable.tag, new HashSet<RecyclableBehavior>());
		}
		
		initialized = true;
	}
	
	/// <summary>
	/// Empties the pools and maps and drops the container references without destroying the
	/// container GameObjects. A later Setup rebuilds everything, but it sees an empty prefabList
	/// unless SetPrefabLinks is called again.
	/// </summary>
	public static void Disable(){
		initialized = false;
		deadObjectPoolDict.Clear();
		livingObjectPoolDict.Clear();
		deadGroupPoolDict.Clear();
		livingGroupPoolDict.Clear();
		prefabMap.Clear();
		prefabList = new GameObject[0];
		parentContainers = new Transform[0];
	}
	
	//You could conceivably pre-allocate some stuff here.
	public static void PopulateObjectPool(string prefabName, int amount){
		// An unknown name throws KeyNotFoundException here, whereas RecyclePrefab logs and returns
		// null. Each instance goes straight into the dead pool, so later RecyclePrefab calls find
		// it without instantiating.
		GameObject prefab = prefabMap[prefabName];
		
		for(int x = 0; x < amount; x++){
			RecyclableBehavior bh = (UnityEngine.Object.Instantiate(prefab) as GameObject).GetComponent<RecyclableBehavior>();
			
			bh.alive = true;
			KillRecyclable(bh);
		}
	}
	
	//You could conceivably pre-allocate some stuff here.
	public static void PopulateGroupPool<T>(int amount) where T : RecyclableGroup{
		
	}
	
	//Default to putting active objects in the scene hierarchy, but then later move it into a folder and make it inactive if it has died.
		
	public static void KillRecyclable(RecyclableBehavior obj){
		
		// Killing twice does nothing, and the log appears only in the Windows or macOS editor.
		if(! obj.IsAlive()){
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor){
				Debug.Log("ERROR: You Cannot Kill That Which Is Already Dead (including ''" + obj.tag + "''s).");
			}
			return;
		}
		
		// ReviveRecyclable sets lastAliveTime from Time.time. For example, an instance revived at
		// 3.2 seconds gets OnKilled, while one killed by the pool fill-up with lastAliveTime still
		// 0 does not.
		if(obj.lastAliveTime != 0f){
			obj.OnKilled();
		}
		
		obj.alive = false;

		if(obj.mySprite != null)
			obj.mySprite.hidden = true;
		
		RecyclableGroup bg = obj as RecyclableGroup;
		// Groups are filed by exact runtime type and other objects by tag; only non-group objects
		// move to layer 8. On a missing key, the early return leaves the object flagged dead with
		// its sprite hidden, but still active and under its old parent.
		try{
			if(bg != null){
				deadGroupPoolDict[ bg.GetType() ].Add(bg);
				livingGroupPoolDict[ bg.GetType() ].Remove(bg);
			}
			else{
				obj.gameObject.layer = 8;
				
				deadObjectPoolDict[ obj.tag ].Add(obj);
				livingObjectPoolDict[ obj.tag ].Remove(obj);
			}
		}
		catch{
			Debug.Log("WARNING: A RecyclableBehavior couldn't be killed since its tag ''" + obj.tag + "'' was not recognized.");
			return;
		}
		
		if(obj.renderer != null)
			obj.renderer.enabled = false;
		
		// The group is told before the member is moved and deactivated.
		if(obj.parentGroup != null)
			obj.parentGroup.OnMemberKilled(obj);
		
		obj.transform.parent = parentContainers[8].transform;
		
		// Tags containing boss or Boss, such as miniBoss, deactivate only the root and leave the
		// children's own active flags as they were. ReviveRecyclable mirrors this split.
		if(obj.tag.Contains("boss") || obj.tag.Contains("Boss")){
			obj.gameObject.active = false;
		}
		else{
			obj.gameObject.SetActiveRecursively(false);
		}
	}
	
	public static void ReviveRecyclable(RecyclableBehavior obj){
		if(obj.IsAlive()){
			Debug.Log("Error: Attempted to revive living object with tag ''" + obj.tag + "''.");
			return;
		}
		
		if(obj.tag.Contains("boss") || obj.tag.Contains("Boss")){
			obj.gameObject.active = true;
		}else{
			obj.gameObject.SetActiveRecursively(true);
		}
			
		obj.alive = true;
		obj.lastAliveTime = Time.time;
		
		RecyclableGroup bg = obj as RecyclableGroup;
		// For instances already taken by GetDeadObject or GetDeadGroup, the removal finds nothing;
		// either way the object ends up in the living set.
		try{
			if(bg != null){
				deadGroupPoolDict[ bg.GetType() ].Remove(bg);
				livingGroupPoolDict[ bg.GetType() ].Add(bg);
			}
			else{
				deadObjectPoolDict[ obj.tag ].Remove(obj);
				livingObjectPoolDict[ obj.tag ].Add(obj);
			}
		}
		catch{
			Debug.Log("WARNING: A RecyclableBehavior couldn't be revived since its tag ''" + obj.tag + "'' was not recognized.");
			return;
		}
		
		// An exact EnemyGroup goes to container 9, and BitmapText or a subclass such as
		// WavyBitmapText goes to 14. Anything else takes its prefab's layer, so that layer needs a
		// filled container slot. It is parented there only without a parentGroup, so group members
		// keep their parent.
		if(obj.GetType() == typeof(EnemyGroup)){
			obj.transform.parent = parentContainers[9].transform;
		}
		else if(obj.GetType() == typeof(BitmapText) || obj.GetType().IsSubclassOf(typeof(BitmapText))){
			obj.transform.parent = parentContainers[14].transform;
		}
		else{
			obj.gameObject.layer = prefabMap[obj.tag].layer;
			if(obj.parentGroup == null){
				obj.transform.parent = parentContainers[ obj.gameObject.layer ].transform;
			}
		}
		
		obj.OnRevived();
		if(obj.parentGroup != null){
			obj.parentGroup.OnMemberRevived(obj);
		}
	}
	
	/// <summary>
	/// Returns the pool's own set, not a copy. Killing or reviving objects of this tag while
	/// iterating it changes the set and breaks the enumeration.
	/// </summary>
	public static HashSet<RecyclableBehavior> GetLivingObjectsWithTag(string prefabTag){
		try{
			return livingObjectPoolDict[prefabTag];
		}
		catch{
			Debug.Log("ERROR: Recycler.GetLivingObjectsWithTag() does not recognize the prefab tag ''" + prefabTag + "''.");
			return null;
		}
	}
	
	/// <summary>
	/// Returns an arbitrary element in HashSet order. Removing inside the foreach works only
	/// because the method returns before the enumerator advances; an empty set yields null with a
	/// warning.
	/// </summary>
	protected static RecyclableBehavior GetDeadObject(HashSet<RecyclableBehavior> deadObjectSet){
		//Get An Anonymous Object without Allocating
		foreach(RecyclableBehavior bh in deadObjectSet){
			deadObjectSet.Remove(bh);
			return bh;
		}
		
		Debug.Log("WARNING: No dead object found by Recycler.GetDeadObject().");
		return null;
	}
	
	/// <summary>
	/// Same approach as GetDeadObject, applied to group sets.
	/// </summary>
	protected static RecyclableGroup GetDeadGroup(HashSet<RecyclableGroup> deadGroupSet){
		//Get An Anonymous Object without Allocating
		foreach(RecyclableGroup group in deadGroupSet){
			deadGroupSet.Remove(group);
			return group;
		}
		
		Debug.Log("WARNING: No dead group found by Recycler.GetDeadGroup().");
		return null;
	}
}
