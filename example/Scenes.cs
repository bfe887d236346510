/*
 * Builds every scene in code. Scene 0 holds the long-lived GameRoot with its managers, missions
 * and achievements, and the menu scene holds the menu screens. All three game map indices share
 * one builder that lays out the ground, the targets, the player prefab, the camera and the HUD.
 * Host.Build wakes objects only after a builder returns, so fields can be wired in any order
 * before any Awake runs. Names, amounts, tags and positions here must match what the game scripts
 * read.
 */
using UnityEngine;

// The host's part: the scenes, built in code and wired as the editor would wire them.
public static class Scenes {
    /// <summary>
    /// Keys are scene indices from Config. The game builder is registered under all three map
    /// indices, so maps differ only through GameState's mapSetup. If two indices were equal, the
    /// later builder would replace the earlier one.
    /// </summary>
    public static void Register() {
        Host.scenes[0] = Root;
        Host.scenes[Config.MenuLevelIndex] = Menu;
        Host.scenes[Config.GameLevelIndexMap1] = Game;
        Host.scenes[Config.GameLevelIndexMap2] = Game;
        Host.scenes[Config.GameLevelIndexMap3] = Game;
    }

    /// <summary>
    /// A null text adds no label, while any other text, including "", adds a UILabel holding it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, string text = null) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        if (text != null) go.AddComponent<UILabel>().text = text;
        return go;
    }

    static void Root() {
        GameObject root = new GameObject("GameRoot");
        GameRoot gameRoot = root.AddComponent<GameRoot>();
        gameRoot.sound = root.AddComponent<SoundManager>();
        gameRoot.sound.musicSource = root.AddComponent<AudioSource>();
        // Game gives FreePlay1, Map2 and Map3 the track indices 0, 1 and 2 in mapSetup, which line
        // up with Map1Music, Map2Music and Map3Music in this order.
        gameRoot.sound.musicTracks = new[] { Host.Asset<AudioClip>("Map1Music", 120f), Host.Asset<AudioClip>("Map2Music", 120f), Host.Asset<AudioClip>("Map3Music", 120f) };
        // With a single hit clip, SoundManager's random pick always lands on index 0.
        gameRoot.sound.hitSounds = new[] { Host.Asset<AudioClip>("Hit", 0.5f) };
        gameRoot.adsManager = root.AddComponent<AdsManager>();
        gameRoot.game = root.AddComponent<GameManager>();
        gameRoot.ui = root.AddComponent<UIManager>();
        gameRoot.scores = root.AddComponent<LeaderboardManager>();

        Mission freePlay = Child(root, "FreePlayMission").AddComponent<Mission>();
        freePlay.missionType = Mission.MissionType.FreePlay;
        freePlay.map = GameManager.MapType.FreePlay1;
        // This is an empty array rather than null, because GameManager loops over the current
        // mission's tasks when it starts, stops and counts them.
        freePlay.tasks = new Task[0];
        Mission tasks = Child(root, "Map2Mission").AddComponent<Mission>();
        tasks.missionType = Mission.MissionType.Tasks;
        tasks.map = GameManager.MapType.Map2;
        // The Game scene places exactly two giraffes and one car, the amounts these kill tasks ask
        // for. Their array order is the order in which GetNextTask offers them.
        tasks.tasks = new Task[] { AddKillTask(tasks, ScoringObjectType.Giraffe, 2), AddKillTask(tasks, ScoringObjectType.Car, 1) };
        // Only FreePlay1 and Map2 have missions, so GetNextMission gives Map2 after FreePlay1 and
        // None after Map2.
        gameRoot.game.missions = new[] { freePlay, tasks };
        gameRoot.game.achievements = new[] {
            AddAchievement(root, "Giraffe hunter", Achievement.AchievementType.Giraffe, ScoringObjectType.Giraffe, 3, PlayerPrefsExt.PrefKeys.AchievementGiraffe),
            AddAchievement(root, "Road rage", Achievement.AchievementType.Car, ScoringObjectType.Car, 2, PlayerPrefsExt.PrefKeys.AchievementCar)
        };
    }

    /// <summary>
    /// Adds the task as a component on the mission's own object rather than on a child.
    /// </summary>
    static KillTask AddKillTask(Mission mission, ScoringObjectType target, int amount) {
        KillTask task = mission.gameObject.AddComponent<KillTask>();
        task.taskType = Task.TaskType.Kill;
        task.scoringObjectTarget = target;
        task.amount = amount;
        return task;
    }

    /// <summary>
    /// Each achievement gets its own child named after its display name. Its scoringObjects holds
    /// the single type whose hits step it toward count.
    /// </summary>
    static Achievement AddAchievement(GameObject root, string name, Achievement.AchievementType type, ScoringObjectType target, int count, PlayerPrefsExt.PrefKeys key) {
        Achievement achievement = Child(root, name).AddComponent<Achievement>();
        achievement.displayName = name;
        achievement.type = type;
        achievement.scoringObjects = new[] { target };
        achievement.count = count;
        achievement.linkedPrefKey = key;
        return achievement;
    }

    static void Menu() {
        GameObject menu = new GameObject("Menu");
        MenuState state = menu.AddComponent<MenuState>();
        state.titleScreen = Child(menu, "TitleScreen", "Start mission");
        GameObject highscore = Child(state.titleScreen, "HighscoreLabel", "Highscore: {0}");
        highscore.AddComponent<BindPrefInt>().textFormat = string.Empty;
        state.loadingScreen = Child(menu, "LoadingScreen", "Loading...");
        state.proVersionPopup = Child(menu, "ProVersionPopup", "Get the pro version");
    }

    /// <summary>
    /// One layout serves all three map indices. Only the per-map element holders and the music
    /// index in mapSetup differ between maps.
    /// </summary>
    static void Game() {
        GameObject ground = new GameObject("Ground");
        // The ground is 1 unit thick and centred at y -0.5, so its top face lies at y 0, where the
        // targets and the spawn point stand.
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        AstarPath astar = new GameObject("AStar").AddComponent<AstarPath>();
        astar.graphs = new Pathfinding.NavGraph[] { new Pathfinding.GridGraph { center = Vector3.zero, size = new Vector3(100f, 0f, 100f) } };
        // The targets stand in a line along +z, at 3, 6 and 9 units from the spawn point, which
        // sits at the origin.
        AddScoringObject(ScoringObjectType.Giraffe, new Vector3(0f, 0f, 3f));
        AddScoringObject(ScoringObjectType.Giraffe, new Vector3(0f, 0f, 6f));
        AddScoringObject(ScoringObjectType.Car, new Vector3(0f, 0f, 9f));

        GameObject go = new GameObject("GameState");
        go.AddComponent<AudioSource>();
        GameState state = go.AddComponent<GameState>();
        state.spawnPoints = new[] { Child(go, "SpawnPoint").transform };
        state.playerPrefabs = new[] { new GameState.PlayerBinding { playerType = GameManager.PlayerType.Giraffe, prefab = PlayerPrefab() } };
        GameObject cam = new GameObject("MainCamera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        state.goatCamera = cam.AddComponent<GoatCamera>();
        state.goatCamera.positionOffset = new Vector3(0f, 3f, -6f);
        state.goatCamera.lookAtOffset = Vector3.up;
        state.effects = new GameState.EffectBinding[0];
        state.skies = new[] { new GameState.SkySetup { skyBoxMaterial = Host.Asset<Material>("Sky"), fogColor = Color.gray, ambientLight = Color.white, linearFogStart = 50f, linearFogEnd = 300f } };
        GameManager.MapType[] maps = { GameManager.MapType.FreePlay1, GameManager.MapType.Map2, GameManager.MapType.Map3 };
        state.mapSetup = new GameState.MapSpecficElements[maps.Length];
        for (int i = 0; i < maps.Length; i++) {
            // Each map gets its own holder, named from the enum (such as Map2Elements), and the
            // music index equal to its position in maps.
            state.mapSetup[i] = new GameState.MapSpecficElements { mapType = maps[i], elements = new[] { Child(go, maps[i] + "Elements") }, prefabs = new GameObject[0], musicTrackIndex = i };
        }

        state.hudScreen = Child(go, "HUD");
        // The bars read healthPercent and energyPercent from GameState by name.
        // PropertyReference.Get gives null rather than throwing when no public property or field
        // has that name.
        Slider(state.hudScreen, "HealthBar", state, "healthPercent");
        Slider(state.hudScreen, "EnergyBar", state, "energyPercent");
        state.pauseScreen = Child(go, "PauseScreen", "Paused");
        state.controlsGroup = Child(go, "Controls");
        state.controlsGroup.AddComponent<KeyboardController>();
        state.giraffeControls = Child(state.controlsGroup, "GiraffeControls");
        state.bikeControls = Child(state.controlsGroup, "BikeControls");
        // The bike controls start inactive, so Host.Build does not wake their scripts until
        // something activates them.
        state.bikeControls.SetActive(false);
        state.missionListUI = Child(go, "MissionList").AddComponent<MissionInfoUI>();
        state.missionListUI.tasks = new[] { TaskItem(state.missionListUI.gameObject, "Task1"), TaskItem(state.missionListUI.gameObject, "Task2") };
        state.taskProgressUI = Child(go, "TaskProgress").AddComponent<TaskProgressUI>();
        state.taskProgressUI.taskItem = TaskItem(state.taskProgressUI.gameObject, "TaskItem");
        state.taskProgressUI.taskProgress = Child(state.taskProgressUI.gameObject, "TaskProgressBar").AddComponent<UISlider>();
        state.taskProgressUI.showTween = state.taskProgressUI.gameObject.AddComponent<TweenPosition>();
        state.taskProgressUI.progressCaption = Child(state.taskProgressUI.gameObject, "ProgressCaption", "").GetComponent<UILabel>();
        state.taskProgressUI.completeSound = Host.Asset<AudioClip>("TaskComplete", 1f);

        state.endGamePopup = Child(go, "EndGamePopup");
        EndGameUI end = state.endGamePopup.AddComponent<EndGameUI>();
        end.resultLabel = Child(state.endGamePopup, "ResultLabel", "").GetComponent<UILabel>();
        end.scoreLabel = Child(state.endGamePopup, "ScoreLabel", "").GetComponent<UILabel>();
        end.nextMissionButton = Child(state.endGamePopup, "NextMissionButton").AddComponent<UIButton>();
        end.starsContainer = Child(state.endGamePopup, "Stars");
        end.stars = new[] { Child(end.starsContainer, "Star1", "*"), Child(end.starsContainer, "Star2", "*"), Child(end.starsContainer, "Star3", "*") };
        // The popup is built inactive, so EndGameUI and its children wake only when the popup is
        // first shown.
        state.endGamePopup.SetActive(false);
    }

    /// <summary>
    /// Puts a UISlider and a BindValueToProgressBar on the same new object. The binding reads the
    /// named member of target.
    /// </summary>
    static void Slider(GameObject parent, string name, Component target, string property) {
        GameObject go = Child(parent, name);
        go.AddComponent<UISlider>();
        go.AddComponent<BindValueToProgressBar>().source = new PropertyReference { target = target, name = property };
    }

    /// <summary>
    /// Builds one task row. Only the Kill task type gets an icon, matching the kill tasks set up in
    /// Root.
    /// </summary>
    static TaskListItem TaskItem(GameObject parent, string name) {
        TaskListItem item = Child(parent, name).AddComponent<TaskListItem>();
        item.captionLabel = Child(item.gameObject, name + "Caption", "").GetComponent<UILabel>();
        item.icons = new[] { new TaskListItem.TaskIconBinding { taskType = Task.TaskType.Kill, icon = Child(item.gameObject, "KillIcon") } };
        item.achievementIcon = Child(item.gameObject, "AchievementIcon");
        return item;
    }

    /// <summary>
    /// Each target is a 1 by 2 by 1 trigger raised by 1 unit, so it spans y 0 to 2. Its tag filter
    /// holds Config.PlayerTag, the same tag PlayerPrefab gives the player.
    /// </summary>
    static void AddScoringObject(ScoringObjectType type, Vector3 position) {
        GameObject go = new GameObject(type.ToString());
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = Vector3.up;
        box.size = new Vector3(1f, 2f, 1f);
        ScoringObject scoring = go.AddComponent<ScoringObject>();
        scoring.objectType = type;
        scoring.useTagFilter = true;
        scoring.tagFilter = new[] { Config.PlayerTag };
        scoring.disableOnActivate = true;
    }

    /// <summary>
    /// Built as a prefab asset and handed to GameState through playerPrefabs. Its tag must equal
    /// the targets' tag filter for them to react to the player.
    /// </summary>
    static Player PlayerPrefab() {
        GameObject go = Host.Prefab("Giraffe");
        go.tag = Config.PlayerTag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = Vector3.up;
        box.size = new Vector3(1f, 2f, 1f);
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>();
        Player player = go.AddComponent<Player>();
        player.maxHealth = 100;
        Animation animation = go.AddComponent<Animation>();
        AlienPlayerController controller = go.AddComponent<AlienPlayerController>();
        controller.groundLayers = 1;
        controller.jumpSpeed = 20f;
        controller.animations = new[] {
            Clips(animation, AlienPlayerController.BehaviourPattern.Idle, 2f, "idle"),
            Clips(animation, AlienPlayerController.BehaviourPattern.Walk, 1f, "walk", "trot", "run"),
            Clips(animation, AlienPlayerController.BehaviourPattern.Jump, 0.5f, "jump"),
            Clips(animation, AlienPlayerController.BehaviourPattern.Attack, 0.6f, "attack"),
            Clips(animation, AlienPlayerController.BehaviourPattern.InAir, 1f, "fall"),
            Clips(animation, AlienPlayerController.BehaviourPattern.Land, 0.3f, "land"),
            Clips(animation, AlienPlayerController.BehaviourPattern.Hit, 0.5f, "hit")
        };
        // Index 1 is the Walk entry above. Its speed comes from the default values of the fresh
        // Player and controller, so changing either default changes the walk speed.
        controller.animations[1].speed = player.yAxisStrength * controller.moveAnimationIncreaseFactor;
        AlienPlayerSounds sounds = go.AddComponent<AlienPlayerSounds>();
        sounds.whenHit = Host.Asset<AudioClip>("WhenHit", 1f);
        sounds.lowHealth = Host.Asset<AudioClip>("LowHealth", 1f);
        sounds.powerup = Host.Asset<AudioClip>("Powerup", 1f);
        sounds.reload = Host.Asset<AudioClip>("Reload", 1f);
        sounds.readyMission = Host.Asset<AudioClip>("ReadyMission", 2f);
        sounds.ordersRecieved = Host.Asset<AudioClip>("OrdersReceived", 2f);
        sounds.idle15 = Host.Asset<AudioClip>("Idle15", 2f);
        return player;
    }

    /// <summary>
    /// Creates one clip per name, all with the same length, and adds them to the Animation. Returns
    /// the pattern binding with an empty sound list.
    /// </summary>
    static AlienPlayerController.StateAnimation Clips(Animation animation, AlienPlayerController.BehaviourPattern pattern, float length, params string[] names) {
        AnimationClip[] clips = new AnimationClip[names.Length];
        for (int i = 0; i < names.Length; i++) clips[i] = Host.Asset<AnimationClip>(names[i], length);
        Host.AddClips(animation, clips);
        return new AlienPlayerController.StateAnimation { pattern = pattern, clips = clips, sounds = new AudioClip[0] };
    }
}
