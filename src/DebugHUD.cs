/*
 * Runs an on-screen debug panel. A non-silent DebugHUD stores itself as the static instance in
 * Awake, and the static Log calls keep only the latest text for each category in a hashtable.
 * Update then joins those texts into the UILabel every frame and echoes them to the Unity console,
 * so repeated logs to a category overwrite each other instead of adding lines.
 */
using System.Collections;
using UnityEngine;

public class DebugHUD : MonoBehaviour
{
    public bool showFps = true;
    public bool keepActive = true;
    public bool silent;
    public string[] filterCategories;
    private UILabel _output;
    private static DebugHUD _instance;
    private Hashtable _debugCategories;

    private void Awake()
    {
        if (this.keepActive)
        {
            Object.DontDestroyOnLoad(this.gameObject);
        }
        this._output = this.GetComponent<UILabel>();
        if (this._output == null)
        {
            this._output = this.GetComponentInChildren<UILabel>();
        }
        // SetActive(false) does not stop Awake, so it returns here.
        if (this._output == null)
        {
            Debug.LogError("DebugHUD > GuiText component not found");
            this.gameObject.SetActive(false);
            return;
        }
        // Silent mode removes the label object and this component without setting _instance, so
        // while no other instance exists every Log call returns at once.
        if (this.silent)
        {
            Object.Destroy(this._output.gameObject);
            Object.Destroy(this);
        }
        else
        {
            if (this.showFps)
            {
                // HUDFPS reports through DebugHUD.Log under the "FPS" category.
                this.gameObject.AddComponent(typeof(HUDFPS));
            }
            DebugHUD._instance = this;
            this._debugCategories = new Hashtable();
            this._output.text = string.Empty;
        }
    }

    public static void Log(string text)
    {
        if (DebugHUD._instance == null)
        {
            return;
        }
        DebugHUD.Log("general", text);
    }

    public static void Log(string category, string text)
    {
        if (DebugHUD._instance == null)
        {
            return;
        }
        // An empty filter list accepts every category. Otherwise text is stored only when its
        // category exactly matches a filter entry, and all other categories are dropped.
        if (_instance.filterCategories.Length > 0)
        {
            string[] filterCategories = _instance.filterCategories;
            int index = 0;
            while (index < filterCategories.Length)
            {
                if (!(filterCategories[index] == category))
                {
                    ++index;
                }
                else
                {
                    _instance._debugCategories[category] = text;
                    break;
                }
            }
        }
        else
        {
            _instance._debugCategories[category] = text;
        }
    }

    private void Update()
    {
        string str = string.Empty;
        // Hashtable keeps no ordering, so the category lines can appear in any order.
        foreach (string text in _instance._debugCategories.Values)
        {
            str = str + text + "\n";
        }
        _instance._output.text = str;
        Debug.Log(str);
    }
}
