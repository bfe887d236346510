using UnityEngine;

/// <summary>
/// Spawns growing waves, clears them when waveTimeout runs out, then waits waveDelayTimeout before
/// the next.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class WaveSpawner : NavAISpawner {

	public float waveTimeout;
	public int waveStartSize = 5;
	public int waveIncreaseAmount = 3;
	public float waveDelayTimeout;

	private float lastWaveTime;
	private bool waveSpawned;
	public int waveIndex {get; private set;}
	private int waveSize;

	public AudioClip newWaveSound;

	void OnEnable(){
		waveSize = waveStartSize;
	}

	/// <summary>
	/// Replaces the random spawn and despawn of the base class with wave timing.
	/// </summary>
	protected override void Process(){
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked){
			return;
		}
		// if no wave has been spawned, then spawn one
		if (!waveSpawned){
			Debug.Log ("WaveSpawner > spawn wave");
			SpawnWave();
			waveSpawned = true;
			lastWaveTime = Time.time;
		}

		if (waveSpawned){
			if (spawnTotal > 0){
				// if there are still enemies in the scene then we check if waveTimeout has expired.
				if (Time.time - lastWaveTime >= waveTimeout){
					Debug.Log ("WaveSpawner > despawn " + spawnTotal + " enemies by timeout");
					// if so, we kill all the enemies
					KillWave();
					// note that we don't set the flag here. wave will be reset when all enemies are gone from the scene.
				}
			} else if (Time.time - lastWaveTime < waveTimeout){
				// Once a wave is cleared early, lastWaveTime moves back so the delay starts now,
				// not when the timeout would have ended.
				lastWaveTime = Time.time - waveTimeout;
			} else if (Time.time - lastWaveTime >= waveDelayTimeout + waveTimeout){
				waveSpawned = false;
				GetComponent<AudioSource>().PlayOneShot(newWaveSound);
			}
		}
	}

	/*** interface for other components ***/

	// spawns a new wave
	public void SpawnWave(){
		// With defaults the 3rd wave (index 2) asks for 5 + 3*2 = 11, capped at maxZombieAmount;
		// Spawn can fail, so fewer may appear.
		int total = Mathf.Min(waveStartSize + (waveIncreaseAmount * waveIndex), maxZombieAmount);
		waveSize = total;
		for (int i = 0; i < total; i++) {
			Spawn();
		}
		waveIndex++;
	}

	// kills and despawns all zombies
	public void KillWave(){
		// kill and despawn all spawned zombies
		while (zombies.Count > 0){
			DespawnSingle(zombies[0]);
		}
	}

	public float waveProgress{
		get {
			if (isDelayMode){
				// Rises from 0 to 1 over the delay that follows a cleared wave.
				return 1f - ((waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime)) / waveDelayTimeout);
			}
			// Share of the wave killed so far; waveSize of 0 would divide by zero.
			return 1f - ((float)spawnTotal / (float)waveSize);
		}
	}

	public float timeLeft{
		get {
			if (isDelayMode){
				return Mathf.Max(0f, waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime));
			}
			return Mathf.Max(0f, waveTimeout - (Time.time - lastWaveTime));
		}
	}

	public bool isDelayMode{
		get {
			return waveSpawned && spawnTotal == 0;
		}
	}
}
