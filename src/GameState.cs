/// <summary>
/// Runs the gameplay scene: Awake shows only the selected map's objects, applies that map's sky and
/// lighting, spawns the chosen player prefab at a random spawn point and points the camera at it.
/// EnterState then hooks the mission's task events and the game manager's achievement, end, pause
/// and unpause events, so that HUD, pause screen and task-progress panels follow game state.
/// ClearMission is the shared teardown used by restart, menu return, next mission, game end and
/// LeaveState; it unhooks the task events and locks controls and camera. Bike mode swaps the camera
/// target and control groups between player and bike and later moves the player back onto the
/// ground.
/// </summary>
public class GameState : StateBase {
    /// <summary>
    /// Taken from the spawned player in InstantiatePlayer; it stays null if the prefab has no such
    /// component, which is why each use checks it.
    /// </summary>
    private AlienPlayerSounds playerSounds;
    public UnityEngine.Transform[] spawnPoints;
    public GameState.PlayerBinding[] playerPrefabs;
    public GameManager.PlayerType defaultPlayerType;
    public GoatCamera goatCamera;
    public GameState.EffectBinding[] effects;
    public UnityEngine.GameObject endGamePopup;
    public GameState.SkySetup[] skies;
    public GameState.MapSpecficElements[] mapSetup;
    public GameManager.MapType defaultMapType;
    public UnityEngine.GameObject hudScreen;
    public UnityEngine.GameObject pauseScreen;
    public UnityEngine.GameObject controlsGroup;
    public MissionInfoUI missionListUI;
    public TaskProgressUI taskProgressUI;
    public UnityEngine.GameObject giraffeControls;
    public UnityEngine.GameObject bikeControls;
    /// <summary>
    /// Set by ActivateBikeMode and cleared by GetOffBike, so GetOffBike needs an earlier
    /// ActivateBikeMode call.
    /// </summary>
    private BikeController activeBikeController;
    public event GameState.SimpletEventDelegate onMissionStartPressed;
    public Player player {
        get;
        private set;
    }
    public static GameState instance {
        get;
        private set;
    }
    private void Awake() {
        // Without a game root, setup runs only when the check is disabled; the fallbacks to
        // defaultMapType and defaultPlayerType below serve that case.
        if (GameRoot.instance == null && !disableGameRootCheck) {
            return;
        }
        // Timescale is reset because HandleonGameEnd sets it to 0, and a reloaded level would
        // otherwise start frozen.
        instance = this;
        UnityEngine.Time.timeScale = 1f;
        // Every map's elements are switched off first so ApplyMapSetup leaves only the selected
        // map's elements active.
        foreach (GameState.MapSpecficElements setup in mapSetup) {
            foreach (UnityEngine.GameObject element in setup.elements) {
                element.SetActive(false);
            }
        }
        GameManager.MapType mapType = defaultMapType;
        if (GameRoot.instance != null) {
            mapType = GameRoot.Game.selectedMapType;
        }
        ApplyMapSetup(mapType);
        GameManager.PlayerType playerType = defaultPlayerType;
        if (GameRoot.instance != null) {
            playerType = GameRoot.Game.selectedPlayerType;
        }
        InstantiatePlayer(playerType);
        // The scene's own audio source is stopped when there is no game root, when music is
        // disabled, or when running in the editor.
        if (GameRoot.instance == null) {
            base.GetComponent<UnityEngine.AudioSource>().Stop();
        } else if (!GameRoot.Sound.isMusicEnabled || UnityEngine.Application.isEditor) {
            base.GetComponent<UnityEngine.AudioSource>().Stop();
        }
        pauseScreen.SetActive(false);
        controlsGroup.SetActive(false);
    }
    /// <summary>
    /// Only the first entry whose mapType matches is applied. An out-of-range sky index returns
    /// early, so that entry's prefabs and music are also skipped.
    /// </summary>
    private void ApplyMapSetup(GameManager.MapType mapType) {
        foreach (GameState.MapSpecficElements setup in mapSetup) {
            if (setup.mapType == mapType) {
                foreach (UnityEngine.GameObject element in setup.elements) {
                    element.SetActive(true);
                }
                if (setup.skySetup >= skies.Length || setup.skySetup < 0) {
                    UnityEngine.Debug.LogError("GameState > invalid sky setup index: " + setup.skySetup);
                    return;
                }
                GameState.SkySetup sky = skies[setup.skySetup];
                UnityEngine.RenderSettings.skybox = sky.skyBoxMaterial;
                UnityEngine.RenderSettings.ambientLight = sky.ambientLight;
                UnityEngine.RenderSettings.fogColor = sky.fogColor;
                UnityEngine.RenderSettings.fogStartDistance = sky.linearFogStart;
                UnityEngine.RenderSettings.fogEndDistance = sky.linearFogEnd;
                foreach (UnityEngine.GameObject prefab in setup.prefabs) {
                    UnityEngine.Object.Instantiate<UnityEngine.GameObject>(prefab);
                }
                GameRoot.Sound.PlayMusic(setup.musicTrackIndex);
                break;
            }
        }
    }
    private void InstantiatePlayer(GameManager.PlayerType playerType) {
        Player prefab = null;
        // The first binding whose type matches wins; with no match the method returns before
        // spawning, leaving player null.
        foreach (GameState.PlayerBinding binding in playerPrefabs) {
            if (binding.playerType == playerType) {
                prefab = binding.prefab;
                break;
            }
        }
        if (prefab == null) {
            UnityEngine.Debug.LogError("GameState > can't find player prefab for " + System.Enum.GetName(typeof(GameManager.PlayerType), playerType));
            return;
        }
        if (spawnPoints.Length == 0) {
            UnityEngine.Debug.LogError("GameState > spawn points not set");
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so with three spawn points the
        // index is 0, 1 or 2.
        UnityEngine.Transform spawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        player = UnityEngine.Object.Instantiate<Player>(prefab, spawnPoint.position, spawnPoint.rotation);
        player.gameObject.SetActive(true);
        playerSounds = player.GetComponent<AlienPlayerSounds>();
        goatCamera.target = player.transform;
        // The camera stays locked until OnMissionStart unlocks it.
        goatCamera.Lock();
    }
    public override void EnterState() {
        base.EnterState();
        // Controls are locked before the game starts, and StartPlaying at the end of this method
        // unlocks them once all events are hooked.
        GameRoot.Game.LockControls();
        GameRoot.Game.SetPlayer(player);
        GameRoot.Game.StartGame();
        GameRoot.Sound.PlayMusic();
        missionListUI.gameObject.SetActive(false);
        taskProgressUI.gameObject.SetActive(false);
        missionListUI.FillData(GameRoot.Game.currentMission);
        AstarPath.active.logPathResults = Pathfinding.PathLog.OnlyErrors;
        // Task events are hooked only for task missions; ClearMission unhooks under the same
        // condition, so the two must stay in step.
        if (GameRoot.Game.currentMission.missionType == Mission.MissionType.Tasks) {
            foreach (Task task in GameRoot.Game.currentMission.tasks) {
                task.onTaskComplete += HandleonTaskComplete;
                task.onTaskProgress += HandleonTaskProgress;
            }
        }
        if (GameRoot.instance != null) {
            GameRoot.Game.onAchievementChange += HandleonAchievementChange;
            GameRoot.Game.onAchievementComplete += HandleonAchievementComplete;
        }
        GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
        GameRoot.Game.onGameEnd += HandleonGameEnd;
        GameRoot.Game.onGamePaused += HandleonGamePaused;
        GameRoot.Game.onGameUnpaused += HandleonGameUnpaused;
        OnMissionStart();
        StartPlaying();
    }
    private void HandleonAchievementComplete(Achievement achievement) {
        if (!taskProgressUI.gameObject.activeSelf) {
            taskProgressUI.gameObject.SetActive(true);
        }
        taskProgressUI.ShowComplete(achievement);
    }
    private void HandleonAchievementChange(Achievement achievement) {
        if (!taskProgressUI.gameObject.activeSelf) {
            taskProgressUI.gameObject.SetActive(true);
        }
        // Shows the fraction done, e.g. progress 3 of count 4 gives 0.75.
        taskProgressUI.ShowProgress(achievement, (float)achievement.progress / (float)achievement.count);
    }
    private void HandleonTaskProgress(Task task, int progress, int total) {
        taskProgressUI.gameObject.SetActive(true);
        taskProgressUI.ShowProgress(task, (float)progress / (float)total);
    }
    private void HandleonTaskComplete(Task task, int progress, int total) {
        taskProgressUI.ShowComplete(task);
        // The next task is shown 0.5 s after the completion panel's hide timeout, so it does not
        // overlap the completion message.
        base.StartCoroutine(ShowNextTaskLater(taskProgressUI.hideTimeout + 0.5f));
    }
    private void HandleonHitScoringObject(ScoringObject objectRef, int score) {
    }
    private void HandleonGameEnd(int finalScore, GameManager.EndGameType endType) {
        UnityEngine.Debug.Log("GameState > game ended");
        // Timescale 0 freezes gameplay behind the result popup, and stopping coroutines cancels
        // any pending ShowNextTaskLater.
        UnityEngine.Time.timeScale = 0f;
        base.StopAllCoroutines();
        GameRoot.Ads.ShowMissionEndAds(null);
        ClearMission();
        endGamePopup.GetComponent<EndGameUI>().ShowResult(endType, finalScore);
    }
    private void HandleonGameUnpaused() {
        hudScreen.SetActive(true);
        pauseScreen.SetActive(false);
        controlsGroup.SetActive(true);
        Mission.MissionType missionType = GameRoot.Game.currentMission.missionType;
        // In task missions the progress panel is hidden on resume, so it does not stay visible
        // after the pause.
        if (missionType == Mission.MissionType.Tasks) {
            taskProgressUI.Hide();
        }
    }
    private void HandleonGamePaused() {
        hudScreen.SetActive(false);
        pauseScreen.SetActive(true);
        controlsGroup.SetActive(false);
    }
    /// <summary>
    /// Only the game manager events are removed here; task events are removed by ClearMission.
    /// </summary>
    private void OnDisable() {
        if (GameRoot.instance != null) {
            GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
            GameRoot.Game.onGameEnd -= HandleonGameEnd;
            GameRoot.Game.onGamePaused -= HandleonGamePaused;
            GameRoot.Game.onGameUnpaused -= HandleonGameUnpaused;
            GameRoot.Game.onAchievementChange -= HandleonAchievementChange;
            GameRoot.Game.onAchievementComplete -= HandleonAchievementComplete;
        }
    }
    public void OnRestartLevel() {
        ClearMission();
        GameRoot.Ads.ShowReturnToMenuAds();
        GameRoot.Game.RestartGame();
    }
    /// <summary>
    /// Shared teardown: it unhooks task events, hides HUD and controls, locks controls and camera,
    /// and stops pending coroutines.
    /// </summary>
    private void ClearMission() {
        if (GameRoot.Game.currentMission.missionType == Mission.MissionType.Tasks) {
            foreach (Task task in GameRoot.Game.currentMission.tasks) {
                task.onTaskComplete -= HandleonTaskComplete;
                task.onTaskProgress -= HandleonTaskProgress;
            }
        }
        hudScreen.SetActive(false);
        controlsGroup.SetActive(false);
        GameRoot.Game.LockControls();
        goatCamera.Lock();
        taskProgressUI.Hide();
        missionListUI.gameObject.SetActive(false);
        base.StopAllCoroutines();
    }
    public void OnReturnToMenu() {
        ClearMission();
        GameRoot.Ads.ShowReturnToMenuAds();
        GameRoot.Game.ResetGame();
    }
    public string timeLeft {
        get {
            // Without a game root it reads 0 and returns "00:00". For 125.7 s, minutes = 2 and
            // restSeconds = floor(125.7 − 120) = 5, giving "02:05".
            float seconds = GameRoot.instance != null ? GameRoot.Game.timeLeft : 0f;
            int minutes = UnityEngine.Mathf.FloorToInt(seconds / 60f);
            int restSeconds = UnityEngine.Mathf.FloorToInt(seconds - minutes * 60f);
            return minutes.ToString("D2") + ":" + restSeconds.ToString("D2");
        }
        set {
        }
    }
    public void AddParticle() {
    }
    public override void LeaveState() {
        base.LeaveState();
        ClearMission();
        GameRoot.Sound.StopMusic();
    }
    public void OnPauseGame() {
        GameRoot.Game.PauseGame();
    }
    public void OnContinueGame() {
        GameRoot.Game.UnpauseGame();
    }
    public float healthPercent {
        get {
            Player currentPlayer = GameRoot.Game.player;
            // Fraction of health left, e.g. health 30 with maxHealth 120 gives 0.25.
            return (float)currentPlayer.health / (float)currentPlayer.maxHealth;
        }
        set {
        }
    }
    /// <summary>
    /// Called at the end of EnterState; it unlocks the camera that InstantiatePlayer locked and
    /// notifies onMissionStartPressed listeners.
    /// </summary>
    public void OnMissionStart() {
        UnityEngine.Debug.Log("GameState > GO!");
        missionListUI.gameObject.SetActive(false);
        if (playerSounds != null) {
            playerSounds.OnMissionStart();
        }
        goatCamera.Unlock();
        if (onMissionStartPressed != null) {
            onMissionStartPressed.Invoke();
        }
    }
    public void OnLoadNextMission() {
        ClearMission();
        // For MapType.None only the teardown has run and no level is loaded.
        GameManager.MapType nextMap = GameRoot.Game.GetNextMission();
        if (nextMap != GameManager.MapType.None) {
            GameRoot.Game.SelectMap(nextMap);
            GameRoot.Game.LoadGameLevel();
        }
    }
    private System.Collections.IEnumerator ShowNextTaskLater(float timeout) {
        yield return new UnityEngine.WaitForSeconds(timeout);
        ShowNextTaskNow();
        if (playerSounds != null) {
            playerSounds.OnOrdersReceived();
        }
    }
    private void ShowNextTaskNow() {
        // Progress is shown as a fraction of the task amount, e.g. 2 of 5 gives 0.4.
        Task nextTask = GameRoot.Game.currentMission.GetNextTask();
        if (nextTask != null) {
            taskProgressUI.ShowNext(nextTask, (float)nextTask.progress / (float)nextTask.amount);
        }
    }
    public void ShowMissionList() {
        missionListUI.gameObject.SetActive(true);
    }
    public void StartPlaying() {
        GameRoot.Game.UnlockControls();
        controlsGroup.SetActive(true);
        hudScreen.SetActive(true);
    }
    public void ActivateBikeMode(BikeController bike) {
        // The player object is hidden while riding and only comes back in GetOffBike.
        player.gameObject.SetActive(false);
        goatCamera.target = bike.transform;
        // The offset is scaled by 1.5 here; GetOffBike scales it by 0.6666667, so the product is
        // about 1 and the offset returns to its earlier value.
        goatCamera.positionOffset *= 1.5f;
        giraffeControls.SetActive(false);
        bikeControls.SetActive(true);
        activeBikeController = bike;
    }
    public void GetOffBike() {
        goatCamera.positionOffset *= 0.6666667f;
        goatCamera.target = player.transform;
        giraffeControls.SetActive(true);
        bikeControls.SetActive(false);
        activeBikeController.DeactivateBikeMode();
        activeBikeController = null;
        UnityEngine.RaycastHit hit;
        // The ray starts 10 units above the camera and points down; the player is placed 1 unit
        // above the hit. If nothing is hit, the player goes 3 units above the camera.
        if (UnityEngine.Physics.Raycast(goatCamera.transform.position + UnityEngine.Vector3.up * 10f, UnityEngine.Vector3.down, out hit)) {
            player.transform.position = hit.point + UnityEngine.Vector3.up;
        } else {
            player.transform.position = goatCamera.transform.position + UnityEngine.Vector3.up * 3f;
        }
        player.gameObject.SetActive(true);
    }
    public float energyPercent {
        get {
            return GameRoot.Game.energy / GameRoot.Game.energyTotal;
        }
        set {
        }
    }
    /// <summary>
    /// Links a player type to the prefab that InstantiatePlayer spawns for it.
    /// </summary>
    [System.Serializable]
    public class PlayerBinding {
        public GameManager.PlayerType playerType;
        public Player prefab;
    }
    [System.Serializable]
    public class EffectBinding {
        public ScoringObjectType objectType;
        public UnityEngine.GameObject effect;
    }
    /// <summary>
    /// Per-map settings; skySetup is an index into skies and must lie in range for the prefabs and
    /// music to be applied.
    /// </summary>
    [System.Serializable]
    public class MapSpecficElements {
        public GameManager.MapType mapType;
        public UnityEngine.GameObject[] elements;
        public int skySetup;
        public UnityEngine.GameObject[] prefabs;
        public int musicTrackIndex;
    }
    [System.Serializable]
    public class SkySetup {
        public UnityEngine.Material skyBoxMaterial;
        public UnityEngine.Color fogColor;
        public UnityEngine.Color ambientLight;
        public UnityEngine.AudioClip music;
        public float linearFogStart;
        public float linearFogEnd;
    }
    public delegate void SimpletEventDelegate();
}
