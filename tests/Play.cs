using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the stand-in engine: the example's scenes, or a bare engine for a component alone.
public static class Play {
    public static void Reset() {
        Host.Reset(Path.GetTempFileName());
    }

    public static MenuState Boot() {
        Reset();
        Scenes.Register();
        Host.Start();
        Host.Run(0.1f);
        return (MenuState)GameRoot.instance.currentState;
    }

    public static GameState StartGame(GameManager.MapType map) {
        Boot();
        GameRoot.Game.SelectMap(map);
        GameRoot.Game.LoadGameLevel();
        Host.Run(0.1f);
        return (GameState)GameRoot.instance.currentState;
    }
}
