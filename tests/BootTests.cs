using UnityEngine;
using Xunit;

public class BootTests {
    [Fact]
    public void GameRootBootsIntoTheMenu() {
        MenuState menu = Play.Boot();

        Assert.True(menu.titleScreen.activeSelf);
        Assert.False(menu.loadingScreen.activeSelf);
        Assert.False(menu.proVersionPopup.activeSelf);
        Assert.Equal(GameManager.PlayerType.Giraffe, GameRoot.Game.selectedPlayerType);
        Assert.Equal(GameManager.MapType.FreePlay1, GameRoot.Game.selectedMapType);
        Assert.Empty(Host.errors);
    }
}
