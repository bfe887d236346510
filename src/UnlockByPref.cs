using UnityEngine;

/// <summary>
/// Locks or unlocks a UIButton by comparing an integer pref against a minimum and toggles two sets
/// of objects to match. While enabled, it recomputes whenever PlayerPrefsExt reports a change to
/// that key.
/// </summary>
public class UnlockByPref : MonoBehaviour
{
    public PlayerPrefsExt.PrefKeys prefKey;
    public int minUnlockValue;
    public GameObject[] showWhenLocked;
    public GameObject[] showWhenUnlocked;

    public bool locked
    {
        get;
        private set;
    }

    private void OnEnable()
    {
        PlayerPrefsExt.onPrefChanged += this.HandleonPrefChanged;
    }

    private void OnDisable()
    {
        PlayerPrefsExt.onPrefChanged -= this.HandleonPrefChanged;
    }

    private void HandleonPrefChanged(PlayerPrefsExt.PrefKeys key, string newValue)
    {
        if (key == this.prefKey)
        {
            this.UpdateState();
        }
    }

    private void Start()
    {
        // The subscription only catches later changes, so Start sets the initial state.
        this.UpdateState();
    }

    private void UpdateState()
    {
        int value = PlayerPrefsExt.GetInt(this.prefKey, 0);
        // Requires a UIButton on the same GameObject.
        UIButton button = this.GetComponent<UIButton>();
        // A value below minUnlockValue locks; with a minimum of 1000, a value of 999 locks and
        // 1000 unlocks. A pref that was never set reads as 0.
        this.locked = value < this.minUnlockValue;
        button.isEnabled = !this.locked;
        foreach (GameObject element in this.showWhenLocked)
        {
            element.SetActive(this.locked);
        }
        foreach (GameObject element in this.showWhenUnlocked)
        {
            element.SetActive(!this.locked);
        }
    }
}
