using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Spawns pooled enemies at random around spawnCenter, mostly behind it, snapped to a nav graph and
/// ground, and despawns far or behind ones at random.
/// </summary>
public class NavAISpawner : MonoBehaviour {

	public GameObject[] zombiePrefab;

	protected RangeAttribute spawnDistance;
	public LayerMask spawnableLayers;

	private float lastCheckTime;
	protected int spawnTotal;
	
	protected List<GameObject> zombies;
	protected Stack<GameObject> pool;

	public float checkFrequency = 1f;
	public bool manualSpawn;
	public int maxZombieAmount = 10;
	public float spawnDistanceMin = 40f;
	public float spawnDistanceMax = 60f;
	public float spawnProbability = 0.05f;
	public Transform spawnCenter;
	public GameObject spawnEffect;
	
	public float despawnDistance = 70f;
	public float despawnProbability = 0.05f;
	/// <summary>
	/// Compared with the dot product of the spawnCenter forward and the direction to the enemy;
	/// -0.2 means somewhat behind.
	/// </summary>
	public float despawnHeading = -0.2f;		// minus-heading from spawnCenter to spawned zombie. Once zombie's heading is smaller than this number, zombie can be despawned
	public GameObject despawnEffect;

	public float spawnHeading = 0.3f;			// dot product then zombie is spawned within target's heading
	/// <summary>
	/// A negative value skips the nav graph and uses the raw target position.
	/// </summary>
	public int graphIndex;
	private NavGraph linkedGraph;
	public LayerMask obstacleLayers;
	public bool raycastObstacles = true;
	public bool despawnSingle = false;

	// Use this for initialization
	void Start () {
		// RangeAttribute only holds the min and max; values changed after Start are not picked up.
		spawnDistance = new RangeAttribute(spawnDistanceMin, spawnDistanceMax);

		lastCheckTime = Time.time;
		zombies = new List<GameObject>();
		pool = new Stack<GameObject>();
		if (spawnCenter == null){
			if (GameRoot.instance == null){
				Debug.LogWarning("NavAISpawner > GameRoot not found, disable");
				gameObject.SetActive(false);
			}
			spawnCenter = GameRoot.Player;
		}
		// An out of range index throws, and the spawner then shuts itself off.
		if (graphIndex > -1){
			try {
				linkedGraph = AstarPath.active.graphs[graphIndex];
			} catch (System.Exception){
				gameObject.SetActive(false);
				Debug.LogError("NavAISpawner > can't find nav graph #" + graphIndex);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked){
			return;
		}
		if (manualSpawn){
			return;
		}

		// Checks run at most once per checkFrequency seconds, not every frame.
		if (Time.time - lastCheckTime > checkFrequency){
			lastCheckTime = Time.time;
			Process();
		}
	}

	/// <summary>
	/// Each check has a spawnProbability chance of one spawn, then a despawn pass; subclasses
	/// replace this.
	/// </summary>
	protected virtual void Process(){
		if (spawnTotal < maxZombieAmount && Random.value < spawnProbability){
			Spawn();
		}

		Despawn ();
	}

	protected void Spawn(){
		// At -1 the view cone below would have zero width.
		if (spawnTotal >= maxZombieAmount || spawnHeading <= -1f){
			return;
		}

		// find random direction inside view cone
		// heading = -1 -> any direction
		// heading = 0 -> 90...270
		// heading = 0.5 -> 135...225
		// heading = 1 -> 180
		float angle = (spawnHeading + 1f) * 90f;
		Quaternion rotation = Quaternion.AngleAxis(Random.Range(180f - angle, 180f + angle), Vector3.up);
		float distance = Random.Range(spawnDistance.min, spawnDistance.max);
		Vector3 targetPosition = rotation * spawnCenter.forward * distance;
		targetPosition += spawnCenter.position;
		Vector3 clampedPosition = Vector3.zero;

		// if there is AStar graph behind this spawner, we'll constraint spawn position to it
		if (graphIndex > -1){
			NNInfo info = linkedGraph.GetNearest(targetPosition, NNConstraint.Default);
			if (info.node.Walkable){
				clampedPosition = info.clampedPosition;
			} else {
				return;
			}
		} else {
			clampedPosition = targetPosition;
		}

		if (raycastObstacles){
			// raycast to target position from the center of screen
			Vector3 direction = (clampedPosition - spawnCenter.position).normalized;
			// Spawning goes ahead only when an obstacle lies within spawnDistanceMin toward the
			// point, so the new enemy is likely hidden.
			if (!Physics.Raycast(spawnCenter.position + Vector3.up, direction, spawnDistanceMin, obstacleLayers.value)){
				return;
			} 
		}
		
		// raycast down to terrain 
		
		Ray ray = new Ray (clampedPosition + (Vector3.up * 100f), Vector3.down);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit, 1000f) && (spawnableLayers.value & (1 << hit.collider.gameObject.layer)) != 0) {
			SpawnAt(hit.point);
		}
	}
	
	/// <summary>
	/// Pooled objects are reused with their old rotation; every spawn subscribes to onDeath, since
	/// DespawnSingle detaches it.
	/// </summary>
	private void SpawnAt(Vector3 position){
		GameObject zombie;
		if (pool.Count > 0){
			zombie = pool.Pop();
			zombie.transform.parent = null;
			zombie.transform.position = position;
			zombie.SetActive(true);
		} else {
			zombie = Instantiate(zombiePrefab[Random.Range(0, zombiePrefab.Length)], position, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up));		
		}

		//attach to damage manager callbacks
		DamageManager dm = zombie.GetComponent<DamageManager>();
		if (dm != null){
			dm.onDeath += HandleonDeath;
		}
		
		zombies.Add(zombie);
		
		if (spawnEffect != null){
			Instantiate(spawnEffect, position, Quaternion.identity);
		}
		
		// spawnTotal must track zombies.Count, since Despawn indexes zombies by it.
		spawnTotal++;
	}

	/// <summary>
	/// Unsubscribes first so DespawnSingle finds nothing left to detach.
	/// </summary>
	void HandleonDeath (GameObject target)
	{
		DamageManager dm = target.GetComponent<DamageManager>();
		if (dm != null){
			dm.onDeath -= HandleonDeath;
		}
		
		DespawnSingle(target);
	}


	/// <summary>
	/// Removals are gathered first because DespawnSingle changes zombies during the loop.
	/// </summary>
	void Despawn(){
		Vector3 position = spawnCenter.position;
		
		List<GameObject> remove = new List<GameObject>();
		int total = spawnTotal;
		// despawnSingle caps each pass at one removal.
		for (int i = 0; i < total; i++) {
			GameObject zombie = zombies[i];
			if (!zombie.activeSelf){
				remove.Add(zombie);
				if (despawnSingle){
					break;
				}
			} else {
				float heading = Vector3.Dot((zombie.transform.position - spawnCenter.position).normalized, spawnCenter.forward);
				float distance = Vector3.Distance(position, zombie.transform.position);
				
				// when we drop below the despawn probability this tick
				if (Random.value < despawnProbability){
					// Far enough away always qualifies; behind spawnCenter qualifies only past
					// spawnDistanceMin.
					if (distance >= despawnDistance || (heading <= despawnHeading && distance >= spawnDistanceMin)){
						remove.Add(zombie);
						if (despawnSingle){
							break;
						}
					}
				}
			}
		}
		
		for (int i = 0, j = remove.Count; i < j; i++) {
			DespawnSingle(remove[i]);
		}
	}
	
	/// <summary>
	/// Detaches onDeath here; SpawnAt attaches it again when the enemy is taken from the pool.
	/// </summary>
	protected void DespawnSingle(GameObject zombie){
		//detach from damage manager callback
		DamageManager dm = zombie.GetComponent<DamageManager>();
		if (dm != null){
			dm.onDeath -= HandleonDeath;
		}

		zombies.Remove(zombie);
		// spawn some magic
		if (despawnEffect != null){
			Instantiate(despawnEffect, zombie.transform.position + Vector3.up, Quaternion.identity);
		}
		
		spawnTotal--;
		// Parenting under the spawner keeps pooled objects grouped until SpawnAt detaches them.
		zombie.gameObject.SetActive(false);
		zombie.transform.parent = transform;
		pool.Push(zombie);
	}
}
