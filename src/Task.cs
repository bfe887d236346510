/// <summary>
/// Base for mission tasks: tracks progress toward amount and raises progress and completion events.
/// Activate resets the state, and subclasses call UpdateProgress as progress is made.
/// </summary>
public class Task : UnityEngine.MonoBehaviour {
    public Task.TaskType taskType;
    public int amount;
    public event Task.ProgressEventDelegate onTaskProgress;
    public event Task.ProgressEventDelegate onTaskComplete;
    public int progress {
        get;
        private set;
    }
    public bool complete {
        get;
        private set;
    }
    public virtual void Activate() {
        complete = false;
        progress = 0;
    }
    public virtual void Deactivate() {
    }
    protected void UpdateProgress(int newProgress) {
        // After completion, further updates are ignored, so the complete event fires at most once
        // per activation.
        if (complete) {
            return;
        }
        progress = newProgress;
        if (onTaskProgress != null) {
            // This event gets the unclamped value. With amount 5 and newProgress 7 it reports 7;
            // then progress is clamped to 5 and the complete event reports 5.
            onTaskProgress.Invoke(this, progress, amount);
        }
        if (progress >= amount) {
            progress = amount;
            complete = true;
            if (onTaskComplete != null) {
                onTaskComplete.Invoke(this, progress, amount);
            }
        }
    }
    public virtual string GetStringData() {
        return "Generic task";
    }
    public delegate void ProgressEventDelegate(Task task, int progress, int total);
    public enum TaskType : int {
        Kill = 0,
        Find = 1,
        POD = 2,
    }
}
