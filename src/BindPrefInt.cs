/*
 * Keeps a UILabel showing an integer pref through string.Format and refreshes it whenever
 * PlayerPrefsExt reports a change to the bound key.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BindPrefInt : MonoBehaviour
{
    public PlayerPrefsExt.PrefKeys bindedKey;
    public string textFormat;
    private UILabel label;

    private void Start()
    {
        this.label = this.GetComponent<UILabel>();
        // An empty textFormat takes the label's authored text as the format, so a label written as
        // "Coins: {0}" works without setting the field.
        if (this.textFormat == string.Empty)
        {
            this.textFormat = this.label.text;
        }
        // Removed in OnDestroy, so the static event keeps no destroyed component.
        PlayerPrefsExt.onPrefChanged += this.HandleonPrefChanged;
        this.UpdateText();
    }

    private void OnDestroy()
    {
        PlayerPrefsExt.onPrefChanged -= this.HandleonPrefChanged;
    }

    private void HandleonPrefChanged(PlayerPrefsExt.PrefKeys key, string newValue)
    {
        if (key == this.bindedKey)
        {
            this.UpdateText();
        }
    }

    private void UpdateText()
    {
        // A pref that was never set reads as 0.
        this.label.text = string.Format(this.textFormat, PlayerPrefsExt.GetInt(this.bindedKey, 0));
    }
}
