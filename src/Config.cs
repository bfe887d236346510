/*
 * Holds compile-time constants shared across the game: scene build indices, collision power
 * thresholds, push strengths, timers, energy rates, tags and store and leaderboard identifiers.
 * Because they are const, code that uses them must be recompiled to pick up a changed value.
 */
using UnityEngine;

public class Config {
    /// <summary>
    /// These are build indices for SceneManager.LoadScene, and GameRoot loads MenuLevelIndex from
    /// its Start. GameLevelIndex and GameLevelIndexMap1 share the value 2.
    /// </summary>
    public const int MenuLevelIndex = 1;
    public const int GameLevelIndex = 2;
    public const int GameLevelIndexMap1 = 2;
    public const int GameLevelIndexMap2 = 3;
    public const int GameLevelIndexMap3 = 4;
    public const float MinCollisionPowerForSound = 0.001f;
    public const float MinCollisionPowerForScore = 0.0001f;
    public const float MinCollisionPowerForNonPlayerObject = 5f;
    public const float MaxCollisionRadius = 40f;
    public const int MaxSoundsPerFrame = 1;
    public const string PlayerTag = "Player";
    public const string Untagged = "Untagged";
    public const string BikeTag = "Bike";
    /// <summary>
    /// RagdollInteraction and ReplaceByRagdoll apply these values with ForceMode.VelocityChange, so
    /// they act as direct velocity changes in units per second and do not depend on the body's
    /// mass.
    /// </summary>
    public const float RagdollOffTheGroundPower = 50f;
    public const float RagdollPushPower = 150f;
    public const float CarPushPower = 10f;
    public const int HighscoreToUnlockMachineGun = 1000;
    public const int GameplayTimer = 90;
    public const float PlayerDamagePower = 5f;
    public const float PlayerBitePower = 20f;
    public const float PlayerHitPower = 50f;
    public const float PlayerPushPower = 150f;
    public const float HealPercent = 0.1f;
    public const float ReloadPercent = 0.5f;
    public const float IdleTimeSound = 15f;
    public const float TotalEnergy = 130f;
    public const float EnergyBurnRate = 1f;
    public const float EnergyRefillRate = 0.25f;
    public const string IAP_Rocket = "com.renvoro.goat.commando.rocket";
    public const string IAP_Homing = "com.renvoro.goat.commando.homing";
    public const string IAP_Unlim = "com.renvoro.goat.commando.unlimited";
    public const string IAP_Map2 = "com.renvoro.goat.commando.map2";
    public const string ProVersionUrl = "http://google.com";
    public const float ProVersionTimer = 180f;
    public const string LeaderboardIOSID = "com.renvoro.goat.frenzy.highscore";
}
