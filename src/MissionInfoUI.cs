/*
 * Fills a fixed set of task rows from a mission, one task per row in order, and hides rows beyond
 * the mission's task count; tasks beyond the number of rows are not shown.
 */
using UnityEngine;

public class MissionInfoUI : MonoBehaviour
{
    public TaskListItem[] tasks;

    public void FillData(Mission mission) {
        for(int taskIndex = 0; taskIndex < tasks.Length; ++taskIndex) {
            if(taskIndex < mission.tasks.Length) {
                tasks[taskIndex].FillData(mission.tasks[taskIndex]);
            }
            else {
                tasks[taskIndex].gameObject.SetActive(false);
            }
        }
    }
}
