/*
 * Shows the mission list at Start and begins play on the first mission-start press, then
 * unsubscribes so later presses do nothing.
 */
using UnityEngine; 

public class FreeplaySpawn : MonoBehaviour
{
    void Start()
    {
        GameState.instance.ShowMissionList();
        GameState.instance.onMissionStartPressed += HandleonMissionStartPressed;
    }

    void HandleonMissionStartPressed ()
    {
        // only start freeplay once
        GameState.instance.onMissionStartPressed -= HandleonMissionStartPressed;
            
        GameState.instance.StartPlaying();
    }
}
