/// <summary>
/// Drives the title menu. EnterState hides all three panels, shows the title screen and selects the
/// giraffe and the first free-play map as defaults. ChangeScreen keeps one screen active at a time;
/// OnStartMission shows the loading screen, and OnLoadingLabelShown then starts loading the game
/// level. The remaining handlers pass calls on to the score, ad and URL services.
/// </summary>
public class MenuState : StateBase {
    public UnityEngine.GameObject titleScreen;
    public UnityEngine.GameObject loadingScreen;
    public UnityEngine.GameObject proVersionPopup;
    private UnityEngine.GameObject currentScreen;
    public override void EnterState() {
        base.EnterState();
        UnityEngine.Debug.Log("MenuState > enter");
        titleScreen.SetActive(false);
        loadingScreen.SetActive(false);
        proVersionPopup.SetActive(false);
        ChangeScreen(titleScreen);
        GameRoot.Game.SelectCharacter(GameManager.PlayerType.Giraffe);
        GameRoot.Game.SelectMap(GameManager.MapType.FreePlay1);
    }
    public void OnLoadingLabelShown() {
        UnityEngine.Debug.Log("MenuState > game level loading");
        GameRoot.Game.LoadGameLevel();
    }
    public void OnHighscorePressed() {
        GameRoot.Scores.ShowLeaderboardUI();
    }
    private void ChangeScreen(UnityEngine.GameObject targetScreen) {
        // On the first call currentScreen is null, so only the target is shown.
        if (currentScreen != null) {
            currentScreen.SetActive(false);
        }
        targetScreen.SetActive(true);
        currentScreen = targetScreen;
    }
    public void OnStartMission() {
        ChangeScreen(loadingScreen);
    }
    public void OpenProVersion() {
        UnityEngine.Application.OpenURL(Config.ProVersionUrl);
    }
    public void ShowProVersionPopup() {
        proVersionPopup.SetActive(true);
    }
    public void CloseProVersionPopup() {
        proVersionPopup.SetActive(false);
    }
    public void ShowAchievementsUI() {
        GameRoot.Scores.ShowAchievementUI();
    }
    public void ShowTestAds() {
        GameRoot.Ads.ShowTestSuit();
    }
}
