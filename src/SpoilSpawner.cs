/*
 * Spawns one pickup at a time at a spawn point. It can spawn once in Start, and then, while
 * nothing is out, it rolls a random check every 0.1 seconds that succeeds with probability
 * spawnProbabily. When GameManager reports that the spawned ScoringObject was hit, the spawner
 * clears its flag, turns off the spawn effect and pushes the next check spawnDelay seconds into
 * the future.
 */
using UnityEngine;

public class SpoilSpawner : MonoBehaviour
{
    public GameObject spawnEffect;
    public float spawnProbabily = 0.01f;
    public float spawnDelay = 1f;
    public bool spawnOnStart;
    public Transform spawnPoint;
    public ScoringObject[] spoilPrefabs;
    private float lastSpawnCheck;
    private bool spoilSpawned;
    private ScoringObject spawned;

    private void OnEnable()
    {
        // Subscribes only if a GameRoot exists at enable time; otherwise pickups are never noticed
        // and no new spawn follows.
        if(GameRoot.instance != null) {
            GameRoot.Game.onHitScoringObject += this.HandleonHitScoringObject;
        }
        if(this.spawnEffect != null) {
            this.spawnEffect.SetActive(false);
        }
    }

    private void HandleonHitScoringObject(ScoringObject objectRef, int score) {
        if(objectRef == this.spawned) {
            Debug.Log("SpoilSpawner > picked up " + objectRef);
            this.spoilSpawned = false;
            // Setting the check time in the future keeps the Update difference below 0.1 until the
            // delay has passed, so with spawnDelay 1 the next roll comes 1.1 seconds after the
            // pickup.
            this.lastSpawnCheck = Time.time + this.spawnDelay;
            if(this.spawnEffect != null) {
                this.spawnEffect.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        if(GameRoot.instance != null) {
            GameRoot.Game.onHitScoringObject -= this.HandleonHitScoringObject;
        }
    }

    private void Start() {
        if(this.spawnOnStart) {
            this.DoSpoilSpawn(false);
        }
        this.lastSpawnCheck = Time.time;
    }

    private void Update()
    {
        if(this.spoilSpawned) {
            return;
        }
        if(Time.time - this.lastSpawnCheck >= 0.1f) {
            this.lastSpawnCheck = Time.time;
            // With 0.01 per roll and about ten rolls a second, a spawn follows on average after
            // about ten seconds.
            if(UnityEngine.Random.value < this.spawnProbabily) {
                this.DoSpoilSpawn(true);
            }
        }
    }

    private void DoSpoilSpawn(bool withEffect = true) {
        this.spoilSpawned = true;
        ScoringObject scoringObject = this.spoilPrefabs[UnityEngine.Random.Range(0, this.spoilPrefabs.Length)];
        // The pickup becomes a child of the spawner, and only its position is set, so it keeps the
        // prefab's rotation.
        GameObject spoil = UnityEngine.Object.Instantiate(scoringObject.gameObject);
        spoil.transform.parent = this.transform;
        spoil.transform.position = this.spawnPoint.position;
        if(withEffect && this.spawnEffect != null) {
            this.spawnEffect.SetActive(true);
        }
        this.spawned = spoil.GetComponent<ScoringObject>();
    }
}
