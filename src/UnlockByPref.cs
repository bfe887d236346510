using UnityEngine;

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
        this.UpdateState();
    }

    private void UpdateState()
    {
        int num = PlayerPrefsExt.GetInt(this.prefKey, 0);
        // Needs a UIButton on the same object, or the next assignment throws.
        UIButton component = this.GetComponent<UIButton>();
        // Example: with minUnlockValue 1000, a stored 999 stays locked and 1000 unlocks.
        this.locked = num < this.minUnlockValue;
        component.isEnabled = !this.locked;
        foreach (GameObject gameObject in this.showWhenLocked)
        {
            gameObject.SetActive(this.locked);
        }
        foreach (GameObject gameObject in this.showWhenUnlocked)
        {
            gameObject.SetActive(!this.locked);
        }
    }
}
