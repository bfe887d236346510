/*
 * Checks that booting ends in the menu state with the title screen up, Giraffe and FreePlay1
 * selected and no errors, and that a GameRoot clears stored prefs only when resetPrefs is set.
 */
using UnityEngine;
using Xunit;

public class BootTests {
    [Fact]
    public void GameRootBootsIntoTheMenuAndSurvivesTheLoad() {
        MenuState menu = Play.Boot();

        Assert.True(GameRoot.instance != null);
        Assert.Same(menu, GameRoot.instance.currentState);
        Assert.True(menu.titleScreen.activeSelf);
        Assert.False(menu.loadingScreen.activeSelf);
        Assert.False(menu.proVersionPopup.activeSelf);
        Assert.Equal(GameManager.PlayerType.Giraffe, GameRoot.Game.selectedPlayerType);
        Assert.Equal(GameManager.MapType.FreePlay1, GameRoot.Game.selectedMapType);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GameRootResetsPrefsOnlyWhenAsked() {
        foreach (bool reset in new[] { false, true }) {
            Play.Reset();
            PlayerPrefs.SetInt("PrefKeys.Highscore", 7);
            Host.Build(() => new GameObject("GameRoot").AddComponent<GameRoot>().resetPrefs = reset);
            // Highscore 7 is written before the build, so a resetting build reads 0 and a plain
            // one keeps 7.
            Assert.Equal(reset ? 0 : 7, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Highscore, 0));
        }
    }
}
