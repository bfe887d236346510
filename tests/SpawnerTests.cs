/*
 * Exercises the enemy and pickup spawners in a FreePlay1 game. Spawner<T> builds a spawner with
 * one zombie prefab, certain spawning, no random despawning and no wait between checks, so each
 * test changes only the settings it checks. Enemies are found by their DamageManager components;
 * killed or despawned ones are parked inactive under the spawner and reused, so tests compare
 * object identity across spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpawnerTests {
    static T Spawner<T>(int max) where T : NavAISpawner {
        Play.StartGame(GameManager.MapType.FreePlay1);
        T s = null;
        Host.Build(() => {
            s = new GameObject("Spawner").AddComponent<T>();
            GameObject z = Host.Prefab("Zombie");
            z.AddComponent<DamageManager>();
            s.zombiePrefab = new[] { z };
            s.maxZombieAmount = max;
            s.spawnProbability = 1f;
            s.despawnProbability = 0f;
            s.checkFrequency = 0f;
            s.spawnDistanceMin = 20f;
            s.spawnDistanceMax = 70f;
            s.spawnHeading = -0.6f;
            s.spawnableLayers = 1;
            s.raycastObstacles = false;
        });
        return s;
    }

    static List<DamageManager> Enemies() => Host.All<DamageManager>();

    [Fact]
    public void NavAISpawnerSpawnsBehindTheCentreOnGraphAndGroundOnlyBehindAnObstacle() {
        NavAISpawner s = Spawner<NavAISpawner>(5);
        // The platform's top is at y 3 and it spans x -100 to 100 and z -100 to -4, so points
        // behind the player fall on it.
        GameObject platform = new GameObject("Platform");
        platform.transform.position = new Vector3(0f, 1.5f, -52f);
        platform.AddComponent<BoxCollider>().size = new Vector3(200f, 3f, 96f);
        // Obstacle raycasts aimed only at layer 8, where nothing is, leave no point hidden, so
        // nothing spawns.
        s.raycastObstacles = true;
        s.obstacleLayers = 1 << 8;
        Host.Run(0.5f);
        Assert.Empty(Enemies());
        // Swapped layers make the platform an obstacle but leave no spawnable ground, so still
        // nothing spawns.
        s.obstacleLayers = 1;
        s.spawnableLayers = 1 << 8;
        Host.Run(0.5f);
        Assert.Empty(Enemies());
        // With both on layer 0, all five enemies must stand on the platform top, inside a 50-unit
        // square round the origin, behind the player by a dot product of at most -0.7, and 20 to
        // 70 units away.
        s.spawnableLayers = 1;
        Host.Run(0.5f);
        Transform c = GameRoot.Player;
        Assert.Equal(5, Enemies().Count);
        foreach (DamageManager e in Enemies()) {
            Vector3 p = e.transform.position, d = p - c.position;
            d.y = 0f;
            Assert.Equal(3f, p.y, 0.01);
            Assert.True(Mathf.Abs(p.x) <= 50f && Mathf.Abs(p.z) <= 50f);
            Assert.True(Vector3.Dot(d.normalized, c.forward) <= -0.7f);
            Assert.InRange(d.magnitude, 20f, 70f);
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void NavAISpawnerDespawnsKilledFarOrBehindEnemiesIntoThePoolAndReusesThem() {
        NavAISpawner s = Spawner<NavAISpawner>(3);
        Host.Run(0.2f);
        List<DamageManager> all = Enemies();
        Assert.Equal(3, all.Count);
        // A killed enemy goes inactive under the spawner and on the next frame leaves that pool
        // active and unparented.
        all[0].Kill();
        Assert.False(all[0].gameObject.activeSelf);
        Assert.Equal(s.transform, all[0].transform.parent);
        Host.Frame();
        Assert.True(all[0].gameObject.activeSelf);
        Assert.Null(all[0].transform.parent);
        all[0].Kill();
        Assert.False(all[0].gameObject.activeSelf);
        Host.Frame();
        // A heading of -2 lies below any dot product of unit vectors, so even at a 1000-unit
        // distance all three stay.
        s.despawnProbability = 1f;
        s.despawnHeading = -2f;
        s.despawnDistance = 1000f;
        Host.Frame();
        Assert.Equal(3, Enemies().Count);
        // At -0.2 all three qualify, having spawned behind the player, and return to the pool.
        s.despawnHeading = -0.2f;
        Host.Frame();
        Assert.Empty(Enemies());
        Assert.All(all, e => Assert.Equal(s.transform, e.transform.parent));
        s.despawnProbability = 0f;
        s.despawnHeading = -2f;
        Host.Run(0.2f);
        Assert.Equal(all, Enemies());
        s.despawnProbability = 1f;
        // A 9-unit despawn distance is inside the 20-unit minimum spawn distance, so every enemy
        // goes.
        s.despawnDistance = 9f;
        Host.Frame();
        Assert.Empty(Enemies());
    }

    [Fact]
    public void WaveSpawnerGrowsWavesTimesOutAndClearsPooledWavesEarly() {
        WaveSpawner s = Spawner<WaveSpawner>(4);
        s.waveTimeout = 5f;
        s.waveDelayTimeout = 3f;
        s.waveStartSize = 2;
        s.waveIncreaseAmount = 3;
        s.newWaveSound = Host.Asset<AudioClip>("NewWave", 1f);
        Host.Frame();
        List<DamageManager> first = Enemies();
        Assert.Equal(2, first.Count);
        Assert.Equal(0f, s.waveProgress, 0.01);
        Assert.Equal(5f, s.timeLeft, 0.01);
        first[0].Kill();
        Assert.Equal(0.5f, s.waveProgress, 0.01);
        // After the 5 s timeout the last enemy is cleared and the 3 s delay has run 0.1 s: 2.9 s
        // left, progress about 0.1 / 3 = 0.033.
        Host.Run(5.1f);
        Assert.Empty(Enemies());
        Assert.True(s.isDelayMode);
        Assert.Equal(2.9f, s.timeLeft, 0.05);
        Assert.Equal(0.033f, s.waveProgress, 0.02);
        Assert.DoesNotContain(s.newWaveSound, Host.played);
        // The second wave is min(2 + 3, 4) = 4 and reuses both pooled enemies from the first.
        Host.Run(3f);
        Assert.Contains(s.newWaveSound, Host.played);
        List<DamageManager> second = Enemies();
        Assert.Equal(4, second.Count);
        Assert.Subset(new HashSet<DamageManager>(second), new HashSet<DamageManager>(first));
        second[0].Kill();
        Assert.Equal(0.25f, s.waveProgress, 0.01);
        // Clearing the wave early starts the full 3 s delay next frame, half run after 1.5 s, at
        // wave index 2.
        second.ForEach(e => e.Kill());
        Assert.Empty(Enemies());
        Host.Frame();
        Assert.Equal(3f, s.timeLeft, 0.01);
        Host.Run(1.5f);
        Assert.Equal(1.5f, s.timeLeft, 0.05);
        Assert.Equal(0.5f, s.waveProgress, 0.02);
        Assert.Equal(2, s.waveIndex);
    }

    [Fact]
    public void SpoilSpawnerSpawnsOnStartAndWaitsTheDelayAfterAPickUp() {
        Play.StartGame(GameManager.MapType.FreePlay1);
        SpoilSpawner s = null;
        GameObject effect = new GameObject("Effect");
        Host.Build(() => {
            s = new GameObject("Spoils").AddComponent<SpoilSpawner>();
            s.spawnEffect = effect;
            s.spawnOnStart = true;
            s.spawnPoint = new GameObject("Point").transform;
            s.spawnPoint.position = new Vector3(5f, 0f, 5f);
            s.spoilPrefabs = new[] { Host.Prefab("Spoil").AddComponent<ScoringObject>() };
            s.spawnProbabily = 1f;
            s.spawnDelay = 2f;
        });
        Assert.False(effect.activeSelf);
        Host.Frame();
        ScoringObject spoil = Host.All<ScoringObject>().Find(o => o.transform.parent == s.transform);
        Assert.Equal(new Vector3(5f, 0f, 5f), spoil.transform.position);
        Assert.False(effect.activeSelf);
        // After a pick-up nothing spawns during the 2 s delay; by 2.2 s the effect is on and the
        // spawner has two spoil children.
        GameRoot.Game.HitScoringObject(spoil);
        Host.Run(2f);
        Assert.False(effect.activeSelf);
        Host.Run(0.2f);
        Assert.True(effect.activeSelf);
        Assert.Equal(2, Host.All<ScoringObject>().FindAll(o => o.transform.parent == s.transform).Count);
        Assert.Empty(Host.errors);
    }
}
