using UnityEngine;

public class StateBase : MonoBehaviour {
    public bool disableGameRootCheck;

    public virtual void EnterState() {
    }

    public virtual void LeaveState() {
    }

    protected virtual void Start() {
        // a state registers itself once its scene is up; without a GameRoot there is no state machine
        if (GameRoot.instance != null) {
            GameRoot.SetState(this);
        }
    }
}
