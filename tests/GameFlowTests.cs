/*
 * Drives whole play sessions through the Host loop and checks menu loading, map setup, pause, HUD,
 * scoring, tasks, achievements and end-of-game results. Play.Boot and Play.StartGame set up a
 * session, while Host.Run, Host.Frame and Host.Build advance or build the scene. The helper
 * properties look up the current GameState, GameManager and end popup through GameRoot on every
 * read, so they follow a state that a restart or a next mission has replaced. Walk holds the
 * Vertical axis for a given time and then lets go, and the tests use it to earn score.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Map = GameManager.MapType;
using Key = PlayerPrefsExt.PrefKeys;

public class GameFlowTests {
    static GameManager G => GameRoot.Game;
    /// <summary>
    /// The cast throws InvalidCastException when the current state is not a GameState, for example
    /// once the game has returned to the menu.
    /// </summary>
    static GameState Cur => (GameState)GameRoot.instance.currentState;
    static EndGameUI End => Cur.endGamePopup.GetComponent<EndGameUI>();
    /// <summary>
    /// Gives the first scoring object of that type, or null when there is none.
    /// </summary>
    static ScoringObject Obj(ScoringObjectType t) => Host.All<ScoringObject>().Find(s => s.objectType == t);
    static void Walk(float seconds) {
        Host.SetAxis("Vertical", 1f);
        Host.Run(seconds);
        Host.SetAxis("Vertical", 0f);
        // A short extra run with the axis released lets the walk finish before the caller checks
        // anything.
        Host.Run(0.1f);
    }

    [Fact]
    public void StartMissionShowsLoadingThenLoadsTheSelectedMap() {
        MenuState menu = Play.Boot();
        G.SelectMap(Map.Map2);
        menu.OnStartMission();
        Assert.True(menu.loadingScreen.activeSelf);
        Assert.False(menu.titleScreen.activeSelf);
        // Loading goes on only after OnLoadingLabelShown, which the test calls by hand before
        // running the loop.
        menu.OnLoadingLabelShown();
        Host.Run(0.1f);
        Assert.Equal(Map.Map2, G.currentMission.map);
        // Index 1 of mapSetup is the Map2 layout; the next test shows slots 0 and 2 left inactive
        // for that map.
        Assert.True(Cur.mapSetup[1].elements[0].activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GameStartAppliesTheMapSpawnsThePlayerAndStartsTheMission() {
        GameState g = Play.StartGame(Map.Map2);
        Assert.False(g.mapSetup[0].elements[0].activeSelf);
        Assert.True(g.mapSetup[1].elements[0].activeSelf);
        Assert.False(g.mapSetup[2].elements[0].activeSelf);
        Assert.Equal("Sky", RenderSettings.skybox.name);
        Assert.Equal(300f, RenderSettings.fogEndDistance);
        Assert.Equal("Map2Music", GameRoot.Sound.musicSource.clip.name);
        Assert.True(GameRoot.Sound.musicSource.isPlaying);
        Assert.Same(g.player, G.player);
        Assert.True(Vector3.Distance(g.spawnPoints[0].position, g.player.transform.position) < 0.01f);
        Assert.Same(g.player.transform, g.goatCamera.target);
        Assert.False(g.goatCamera.locked);
        Assert.Equal("Destroy 2 Giraffe", g.missionListUI.tasks[0].captionLabel.text);
        Assert.Equal("Destroy Car", g.missionListUI.tasks[1].captionLabel.text);
        Assert.False(g.missionListUI.gameObject.activeSelf);
        Assert.Equal(Map.Map2, G.currentMission.map);
        // A little play time passes while the game starts, so up to 0.2 s may already be gone from
        // the timer.
        Assert.InRange(G.timeLeft, Config.GameplayTimer - 0.2f, Config.GameplayTimer);
        Assert.False(G.controlsLocked);
        Assert.True(g.hudScreen.activeSelf && g.controlsGroup.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PauseSwapsScreensAndStopsTimeUntilContinue() {
        GameState g = Play.StartGame(Map.FreePlay1);
        g.OnPauseGame();
        float left = G.timeLeft;
        Host.Run(1f);
        // While paused, timeScale is 0 and a full second of running leaves the time left
        // unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(left, G.timeLeft);
        Assert.True(g.pauseScreen.activeSelf);
        Assert.False(g.hudScreen.activeSelf || g.controlsGroup.activeSelf);
        g.OnContinueGame();
        Host.Run(1f);
        // After continuing, one second of running takes one second off the timer, within 0.01.
        Assert.Equal(left - 1f, G.timeLeft, 0.01f);
        Assert.False(g.pauseScreen.activeSelf);
        Assert.True(g.hudScreen.activeSelf && g.controlsGroup.activeSelf);
    }

    [Fact]
    public void FreePlayTimeoutShowsTheScoreAndKeepsTheHighestScore() {
        Play.StartGame(Map.FreePlay1);
        PlayerPrefsExt.SetInt(Key.Highscore, 2);
        // With the highscore set to 2, a 1.5-second walk scores 3 and raises the stored highscore
        // to 3.
        Walk(1.5f);
        Host.Run(Config.GameplayTimer);
        Assert.Equal("Free play complete, good job!", End.resultLabel.text);
        Assert.Equal("3", End.scoreLabel.text);
        Assert.False(End.starsContainer.activeSelf || End.nextMissionButton.isEnabled);
        Assert.Equal(3, PlayerPrefsExt.GetInt(Key.Highscore, 0));
        Cur.OnRestartLevel();
        // A restart with no walking ends at 0 points, and the stored highscore stays at 3.
        Host.Run(Config.GameplayTimer + 1f);
        Assert.Equal("0", End.scoreLabel.text);
        Assert.Equal(3, PlayerPrefsExt.GetInt(Key.Highscore, 0));
    }

    [Fact]
    public void DeathEndsWithDieAndDoingEveryTaskWinsThreeStarsAtOnce() {
        Play.StartGame(Map.FreePlay1);
        // Damage of 100 kills the player, and a single frame is enough for the end popup to show.
        G.player.ApplyDamage(100);
        Host.Frame();
        Assert.True(Cur.endGamePopup.activeSelf);
        Assert.Equal("You died, please try again", End.resultLabel.text);
        Assert.False(End.stars[0].activeSelf || End.scoreLabel.gameObject.activeSelf);
        Assert.True(End.nextMissionButton.isEnabled);
        Cur.OnLoadNextMission();
        Host.Run(0.1f);
        Walk(1.5f);
        Assert.Equal("Mission success, you're a hero!", End.resultLabel.text);
        Assert.All(End.stars, s => Assert.True(s.activeSelf));
        Assert.False(End.nextMissionButton.isEnabled);
        // More than 80 s left shows that the win came from the walk, not from the timer running
        // out.
        Assert.True(G.timeLeft > 80f);
        // A Reset result followed by a Win leaves "Mission reset" on the label, so the later call
        // does not replace it.
        End.ShowResult(GameManager.EndGameType.Reset, 0);
        End.ShowResult(GameManager.EndGameType.Win, 0);
        Assert.Equal("Mission reset", End.resultLabel.text);
    }

    [Fact]
    public void RestartNextMissionAndReturnToMenu() {
        GameState first = Play.StartGame(Map.FreePlay1);
        Walk(0.4f);
        Assert.Equal(1, G.score);
        first.OnRestartLevel();
        Host.Run(0.1f);
        // Asserts that the restart destroyed the previous GameState; Cur reads the new one below.
        Assert.True(first == null);
        Assert.Equal(Map.FreePlay1, G.currentMission.map);
        Assert.Equal(0, G.score);
        Assert.InRange(G.timeLeft, Config.GameplayTimer - 0.2f, Config.GameplayTimer);
        Cur.OnLoadNextMission();
        Host.Run(0.1f);
        Assert.Equal(Map.Map2, G.currentMission.map);
        Assert.Equal(Mission.MissionType.Tasks, G.currentMission.missionType);
        Assert.True(Cur.mapSetup[1].elements[0].activeSelf);
        Cur.OnReturnToMenu();
        Host.Run(0.1f);
        Assert.True(((MenuState)GameRoot.instance.currentState).titleScreen.activeSelf);
        Assert.False(GameRoot.Sound.musicSource.isPlaying);
    }

    [Fact]
    public void HudShowsTimeHealthAndEnergyOnItsSliders() {
        GameState g = Play.StartGame(Map.FreePlay1);
        Host.Run(5f);
        // The GameState's timeLeft is text in mm:ss form, unlike the GameManager's float of
        // seconds.
        Assert.Equal("01:24", g.timeLeft);
        G.player.ApplyDamage(30);
        // Sixty frames with Fire1 pressed use a little energy, and the assertion below expects it
        // between 0.98 and 0.995.
        for (int i = 0; i < 60; i++) { Host.Press("Fire1"); Host.Frame(); }
        Host.Frame();
        // 30 damage from full health gives 0.7, which the HealthBar slider also shows.
        Assert.Equal(0.7f, g.healthPercent);
        Assert.InRange(g.energyPercent, 0.98f, 0.995f);
        Assert.Equal(0.7f, Host.All<UISlider>().Find(s => s.name == "HealthBar").value);
        Assert.Equal(g.energyPercent, Host.All<UISlider>().Find(s => s.name == "EnergyBar").value, 0.001f);
    }

    [Fact]
    public void KillTaskShowsProgressCompletionAndThenTheNextTask() {
        Play.StartGame(Map.Map2);
        // The first achievement is completed beforehand so that the task, not that achievement,
        // drives the progress popup.
        G.achievements[0].DoComplete();
        TaskProgressUI ui = Cur.taskProgressUI;
        Walk(0.4f);
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal("Task progress", ui.progressCaption.text);
        Assert.Equal("Destroy 2 Giraffe", ui.taskItem.captionLabel.text);
        // One of the two giraffes the task asks for is destroyed, so progress is 1 / 2 = 0.5.
        Assert.Equal(0.5f, ui.taskProgress.value);
        Walk(0.5f);
        Assert.Equal("Task Complete!", ui.progressCaption.text);
        Assert.Equal(1f, ui.taskProgress.value);
        // Once hideTimeout has passed, with half a second to spare, the popup moves on to the next
        // task.
        Host.Run(ui.hideTimeout + 0.5f);
        Assert.Equal("Next task", ui.progressCaption.text);
        Assert.Equal("Destroy Car", ui.taskItem.captionLabel.text);
    }

    [Fact]
    public void GiraffeHitsStepTheAchievementWhichStaysEarned() {
        Play.StartGame(Map.FreePlay1);
        TaskProgressUI ui = Cur.taskProgressUI;
        ScoringObject giraffe = Obj(ScoringObjectType.Giraffe);
        // The car hit between the giraffe hits does not count, so two giraffe hits read "2 of 3"
        // and the pref is still false.
        G.HitScoringObject(giraffe);
        G.HitScoringObject(Obj(ScoringObjectType.Car));
        G.HitScoringObject(giraffe);
        Assert.Equal("Achievement progress", ui.progressCaption.text);
        Assert.Equal("Giraffe hunter 2 of 3", ui.taskItem.captionLabel.text);
        Assert.False(PlayerPrefsExt.GetBool(Key.AchievementGiraffe, false));
        G.HitScoringObject(giraffe);
        G.HitScoringObject(giraffe);
        Assert.Equal("Achievement Complete!", ui.progressCaption.text);
        // The fourth giraffe hit leaves progress at 3, the achievement's goal.
        Assert.Equal(3, G.achievements[0].progress);
        Assert.True(PlayerPrefsExt.GetBool(Key.AchievementGiraffe, false));
        Cur.OnRestartLevel();
        Host.Run(0.1f);
        // After a restart the earned achievement stays complete, while the second achievement's
        // progress is 0.
        Assert.True(G.achievements[0].complete);
        Assert.Equal(0, G.achievements[1].progress);
    }

    [Fact]
    public void PrefBoundLabelAndUnlockFollowTheirPrefs() {
        Play.Boot();
        UILabel label = Host.All<UILabel>().Find(l => l.name == "HighscoreLabel");
        Assert.Equal("Highscore: 0", label.text);
        PlayerPrefsExt.SetInt(Key.Highscore, 42);
        // While the label exists it follows the pref at once; once it is destroyed and a frame has
        // run, later changes no longer reach it.
        Assert.Equal("Highscore: 42", label.text);
        Object.Destroy(label.gameObject);
        Host.Frame();
        PlayerPrefsExt.SetInt(Key.Highscore, 7);
        Assert.Equal("Highscore: 42", label.text);
        Play.Reset();
        UIButton button = null;
        GameObject lockIcon = null;
        Host.Build(() => {
            GameObject go = new GameObject("Gun");
            button = go.AddComponent<UIButton>();
            UnlockByPref unlock = go.AddComponent<UnlockByPref>();
            unlock.minUnlockValue = 1000;
            unlock.showWhenLocked = new[] { lockIcon = new GameObject("Lock") };
            unlock.showWhenUnlocked = new GameObject[0];
        });
        Host.Frame();
        PlayerPrefsExt.SetInt(Key.Highscore, 999);
        // The threshold includes its own value: 999 keeps the button locked and its lock icon
        // shown, and 1000 unlocks it.
        Assert.False(button.isEnabled);
        Assert.True(lockIcon.activeSelf);
        PlayerPrefsExt.SetInt(Key.Highscore, 1000);
        Assert.True(button.isEnabled);
        Assert.False(lockIcon.activeSelf);
    }

    [Fact]
    public void TasksTimeoutGivesOneStarOrTwoWithATaskDoneAndEndsOnce() {
        Play.StartGame(Map.Map2);
        int ends = 0;
        G.onGameEnd += (s, t) => ends++;
        // Runs frames until at most 1/60 s is left, with 6000 frames as a bound, so the next frame
        // both runs out the timer and applies the lethal damage.
        for (int i = 0; i < 6000 && G.timeLeft > 1f / 60; i++) Host.Frame();
        G.player.ApplyDamage(100);
        Host.Frame();
        G.HitScoringObject(Obj(ScoringObjectType.Car));
        // Only one end is reported, the timeout result wins over the death, and the car hit after
        // the end adds no score.
        Assert.Equal(1, ends);
        Assert.Equal(0, G.score);
        Assert.Equal("Glad you escaped the mission alive!", End.resultLabel.text);
        Assert.False(End.stars[1].activeSelf);
        Cur.OnRestartLevel();
        Host.Run(0.1f);
        G.HitScoringObject(Obj(ScoringObjectType.Car));
        Host.Run(Config.GameplayTimer);
        Assert.Equal("Good job, try to complete all tasks!", End.resultLabel.text);
        // Destroying the car completes one task, which earns the second star but not the third.
        Assert.True(End.stars[1].activeSelf);
        Assert.False(End.stars[2].activeSelf);
    }

    [Fact]
    public void TaskProgressClampsToAmountAndIgnoresUpdatesOnceComplete() {
        Play.Reset();
        KillTask task = new GameObject().AddComponent<KillTask>();
        task.amount = 2;
        int events = 0;
        task.onTaskProgress += (t, p, n) => events++;
        // UpdateProgress is not public, so reflection calls it: 5 is clamped to the amount of 2
        // and completes the task, the later 1 is ignored, and only one progress event is raised.
        MethodInfo update = typeof(Task).GetMethod("UpdateProgress", BindingFlags.NonPublic | BindingFlags.Instance);
        update.Invoke(task, new object[] { 5 });
        Assert.True(task.complete);
        Assert.Equal(2, task.progress);
        update.Invoke(task, new object[] { 1 });
        Assert.Equal(2, task.progress);
        Assert.Equal(1, events);
    }

    [Fact]
    public void MissionListHidesSlotsBeyondTheMissionTasks() {
        GameState g = Play.StartGame(Map.FreePlay1);
        // On FreePlay1 every slot in the mission list stays hidden.
        Assert.All(g.missionListUI.tasks, t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void FreeplaySpawnOpensTheMissionListAndItsStartButtonStartsPlayOnce() {
        GameState g = Play.StartGame(Map.FreePlay1);
        Host.Build(() => new GameObject("FreeplaySpawn").AddComponent<FreeplaySpawn>());
        Host.Frame();
        Assert.True(g.missionListUI.gameObject.activeSelf);
        G.LockControls();
        g.OnMissionStart();
        // The first OnMissionStart hides the list and unlocks the controls; the second leaves the
        // controls locked, so play starts only once.
        Assert.False(g.missionListUI.gameObject.activeSelf);
        Assert.False(G.controlsLocked);
        G.LockControls();
        g.OnMissionStart();
        Assert.True(G.controlsLocked);
        Assert.Empty(Host.errors);
    }
}
