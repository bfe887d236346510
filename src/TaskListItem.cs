using System;
using UnityEngine;

/// <summary>
/// Fills one list row with either a task or an achievement. A task shows only the icon bound to its
/// type, along with its caption text. An achievement shows the achievement icon and a caption of
/// its name, its progress and its count.
/// </summary>
public class TaskListItem : MonoBehaviour
{
    public UILabel captionLabel;
    public TaskIconBinding[] icons;
    public GameObject achievementIcon;

    public void FillData(Task task) {
        this.achievementIcon.SetActive(false);
        foreach(TaskIconBinding iconBinds in this.icons) {
            if(iconBinds.taskType == task.taskType) {
                iconBinds.icon.SetActive(true);
            }
            else {
                iconBinds.icon.SetActive(false);
            }
        }
        this.captionLabel.text = task.GetStringData();
    }

    public void FillData(Achievement achievement) {
        // This overload leaves the task icons in whatever state an earlier task call set.
        achievementIcon.SetActive(true);
        captionLabel.text = string.Format("{0} {1} of {2}", achievement.displayName, achievement.progress, achievement.count);
    }

    /// <summary>
    /// Serializable so that the bindings can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class TaskIconBinding
    {
        public Task.TaskType taskType;
        public GameObject icon;
    }
}
