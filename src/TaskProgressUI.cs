/*
 * Shows a sliding popup holding a task or achievement row, a progress bar and a caption. Each
 * public Show call fills the row and the bar, starts the show tween only if the popup is hidden,
 * and then sets the caption. The completion calls fix the bar at 1 and play a sound once. Update
 * hides the popup hideTimeout seconds after it was shown.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TaskProgressUI : MonoBehaviour
{
    public TaskListItem taskItem;
    public UISlider taskProgress;
    public TweenPosition showTween;
    public UILabel progressCaption;
    public float hideTimeout = 2f;
    public AudioClip completeSound;
    private float timeShown;
    private bool isShown;

    private void Show()
    {
        this.timeShown = Time.time;
        this.isShown = true;
        this.showTween.PlayForward();
    }

    public void Hide()
    {
        this.isShown = false;
        this.showTween.PlayReverse();
    }

    public void Update()
    {
        if (this.gameObject.activeSelf && this.isShown && Time.time - this.timeShown >= this.hideTimeout)
        {
            this.Hide();
        }
    }

    private void FillData(Task task, float progress)
    {
        this.taskItem.FillData(task);
        this.taskProgress.value = progress;
        if (!this.isShown)
        {
            // Show runs only when the popup is hidden, so timeShown keeps its first value, and a
            // run of updates still hides hideTimeout seconds after the first one.
            this.Show();
        }
    }

    private void FillData(Achievement achievement, float progress)
    {
        this.taskItem.FillData(achievement);
        this.taskProgress.value = progress;
        if (!this.isShown)
        {
            this.Show();
        }
    }

    public void ShowProgress(Task task, float progress)
    {
        Debug.Log("Task Progress UI > show task progress: " + task.GetStringData() + ", progress: " + progress.ToString("F2"));
        this.FillData(task, progress);
        this.progressCaption.text = "Task progress";
    }

    public void ShowComplete(Task task)
    {
        Debug.Log("Task Progress UI > show task complete: " + task.GetStringData());
        this.FillData(task, 1f);
        this.progressCaption.text = "Task Complete!";
        if(this.completeSound != null) {
            // PlayOneShot lets the completion sound overlap any clip already playing on the
            // required AudioSource.
            this.GetComponent<AudioSource>().PlayOneShot(this.completeSound);
        }
    }

    public void ShowNext(Task task, float progress)
    {
        Debug.Log("Task Progress UI > show next task: " + task.GetStringData());
        this.FillData(task, progress);
        this.progressCaption.text = "Next task";
    }

    public void ShowProgress(Achievement achievement, float progress)
    {
        Debug.Log("Task Progress UI > show achievement progress: " + achievement.displayName + ", progress: " + progress.ToString("F2"));
        this.FillData(achievement, progress);
        this.progressCaption.text = "Achievement progress";
    }

    public void ShowComplete(Achievement achievement)
    {
        Debug.Log("Task Progress UI > show achievement complete: " + achievement.displayName);
        this.FillData(achievement, 1f);
        this.progressCaption.text = "Achievement Complete!";
        if(this.completeSound != null) {
            this.GetComponent<AudioSource>().PlayOneShot(this.completeSound);
        }
    }
}
