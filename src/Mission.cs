/*
 * Ties a map to a mission type and its tasks. GetNextTask gives the first incomplete task in array
 * order, or null if there is none.
 */
using UnityEngine;

public class Mission : MonoBehaviour {
    public MissionType missionType;
    public GameManager.MapType map;
    public Task[] tasks;

    public Task GetNextTask() {
        foreach (Task task in tasks) {
            if (!task.complete) {
                return task;
            }
        }
        return null;
    }

    public enum MissionType {
        Tasks,
        FreePlay
    }
}
