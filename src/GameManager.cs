/*
 * Runs one game at a time. StartGame picks the mission for the selected map, activates its tasks,
 * and resets the score, timer, energy and achievements. Update then counts the timer down, moves
 * energy up or down, and ends the game on time-out or death. Hits reported through
 * HitScoringObject add points, step achievements, and can end a task mission early. After the
 * first end, the running flag makes later hits, updates and ends do nothing until StartGame runs
 * again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public enum PlayerType {
        Giraffe
    }

    public enum MapType {
        None,
        FreePlay1,
        Map2,
        Map3
    }

    public enum EndGameType {
        Die,
        Reset,
        Win,
        FreePlay
    }

    public delegate void HitDelegate(ScoringObject objectRef, int score);
    public delegate void GameEndDelegate(int finalScore, EndGameType endType);
    public delegate void SimpleEventDelegate();
    public delegate void AchievementDelegate(Achievement achievement);

    public event HitDelegate onHitScoringObject;
    public event GameEndDelegate onGameEnd;
    public event SimpleEventDelegate onGamePaused;
    public event SimpleEventDelegate onGameUnpaused;
    public event AchievementDelegate onAchievementChange;
    public event AchievementDelegate onAchievementComplete;

    public Mission[] missions;
    public Achievement[] achievements;

    private bool running;

    public PlayerType selectedPlayerType { get; private set; }
    public MapType selectedMapType { get; private set; }
    public Mission currentMission { get; private set; }
    public int score { get; private set; }
    public float timeLeft { get; private set; }
    public float energy { get; private set; }
    public float energyTotal { get; private set; }
    public bool controlsLocked { get; private set; }
    public Player player { get; private set; }

    /* selection */
    public void SelectCharacter(PlayerType playerType) {
        selectedPlayerType = playerType;
    }

    public void SelectMap(MapType mapType) {
        selectedMapType = mapType;
    }

    /// <summary>
    /// FreePlay1, None and any other map load the Map1 level index; only Map2 and Map3 have their
    /// own.
    /// </summary>
    public void LoadGameLevel() {
        int level = Config.GameLevelIndexMap1;
        if (selectedMapType == MapType.Map2) {
            level = Config.GameLevelIndexMap2;
        } else if (selectedMapType == MapType.Map3) {
            level = Config.GameLevelIndexMap3;
        }
        SceneManager.LoadScene(level);
    }

    /* game flow */
    public void StartGame() {
        currentMission = null;
        foreach (Mission mission in missions) {
            if (mission.map == selectedMapType) {
                currentMission = mission;
                break;
            }
        }
        foreach (Task task in currentMission.tasks) {
            task.Activate();
        }
        score = 0;
        timeLeft = Config.GameplayTimer;
        energyTotal = Config.TotalEnergy;
        energy = energyTotal;
        foreach (Achievement achievement in achievements) {
            achievement.Reset();
        }
        running = true;
    }

    private void Update() {
        if (!running) {
            return;
        }
        float deltaTime = Time.deltaTime;
        timeLeft -= deltaTime;
        // Energy falls at the burn rate while the player fires and refills otherwise, clamped to
        // 0..energyTotal. A missing player counts as not firing.
        float energyRate = player != null && player.isFiring ? -Config.EnergyBurnRate : Config.EnergyRefillRate;
        energy = Mathf.Clamp(energy + energyRate * deltaTime, 0f, energyTotal);

        // finalScore means points for a FreePlay end and a star count for a win.
        if (timeLeft <= 0f) {
            timeLeft = 0f;
            if (currentMission.missionType == Mission.MissionType.FreePlay) {
                EndGame(EndGameType.FreePlay, score);
            } else {
                // surviving the time is worth one star, two with any task done
                EndGame(EndGameType.Win, CountCompleteTasks() > 0 ? 2 : 1);
            }
        }
        // If time runs out and health is gone in the same frame, the time-out end wins, because
        // EndGame ignores the second call.
        if (player != null && player.health <= 0) {
            EndGame(EndGameType.Die, 0);
        }
    }

    public void HitScoringObject(ScoringObject objectRef) {
        // a ragdoll without a ScoringObject still reports its hit
        if (!running || objectRef == null) {
            return;
        }
        // Points are added before onHitScoringObject is raised, so its handlers already see the
        // new score.
        int points = ScoringObject.GetScoreForObject(objectRef.objectType);
        score += points;
        if (onHitScoringObject != null) {
            onHitScoringObject(objectRef, points);
        }

        foreach (Achievement achievement in achievements) {
            // Only achievements that are not yet complete and that list this object type are
            // stepped. onAchievementComplete fires once, on the hit that completes an achievement;
            // every other step fires onAchievementChange.
            if (achievement.complete || System.Array.IndexOf(achievement.scoringObjects, objectRef.objectType) < 0) {
                continue;
            }
            achievement.Step();
            if (achievement.complete) {
                if (onAchievementComplete != null) {
                    onAchievementComplete(achievement);
                }
            } else if (onAchievementChange != null) {
                onAchievementChange(achievement);
            }
        }

        // every task done ends the mission at once with all three stars
        if (currentMission.missionType == Mission.MissionType.Tasks && CountCompleteTasks() == currentMission.tasks.Length) {
            EndGame(EndGameType.Win, 3);
        }
    }

    /// <summary>
    /// A destroyed object scores exactly like a hit.
    /// </summary>
    public void DestroyedScoringObject(ScoringObject objectRef) {
        HitScoringObject(objectRef);
    }

    private int CountCompleteTasks() {
        int count = 0;
        foreach (Task task in currentMission.tasks) {
            if (task.complete) {
                count++;
            }
        }
        return count;
    }

    private void EndGame(EndGameType endType, int finalScore) {
        // the end is raised once a game
        if (!running) {
            return;
        }
        // Stopping first clears running, so anything a handler triggers during onGameEnd finds the
        // game already over.
        StopGame();
        // Only a FreePlay end can set a new highscore, and only when it beats the stored value,
        // which is 0 if nothing is stored.
        if (endType == EndGameType.FreePlay && finalScore > PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Highscore, 0)) {
            PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Highscore, finalScore);
        }
        if (onGameEnd != null) {
            onGameEnd(finalScore, endType);
        }
    }

    private void StopGame() {
        running = false;
        foreach (Task task in currentMission.tasks) {
            task.Deactivate();
        }
    }

    public void PauseGame() {
        // A time scale of 0 makes Time.deltaTime 0, so the timer and energy freeze while paused.
        Time.timeScale = 0f;
        GameRoot.Ads.ShowPauseGameAds();
        if (onGamePaused != null) {
            onGamePaused();
        }
    }

    public void UnpauseGame() {
        // This always restores normal speed, whatever scale was set before the pause.
        Time.timeScale = 1f;
        if (onGameUnpaused != null) {
            onGameUnpaused();
        }
    }

    public void RestartGame() {
        StopGame();
        LoadGameLevel();
    }

    public void ResetGame() {
        StopGame();
        GameRoot.Sound.StopMusic();
        SceneManager.LoadScene(Config.MenuLevelIndex);
    }

    // the next map, in enum order, that has a mission
    public MapType GetNextMission() {
        // Picks the smallest mission map above the selected one. With missions on FreePlay1 and
        // Map2, FreePlay1 gives Map2 and Map2 gives None.
        MapType next = MapType.None;
        foreach (Mission mission in missions) {
            if (mission.map > selectedMapType && (next == MapType.None || mission.map < next)) {
                next = mission.map;
            }
        }
        return next;
    }

    /* player */
    public void LockControls() {
        controlsLocked = true;
    }

    public void UnlockControls() {
        controlsLocked = false;
    }

    public void SetPlayer(Player player) {
        this.player = player;
    }
}
