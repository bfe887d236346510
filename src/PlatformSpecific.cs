using UnityEngine;

/// <summary>
/// In Awake, shows the object on the chosen platform and hides it on every other platform, or the
/// reverse when show is false.
/// </summary>
public class PlatformSpecific : MonoBehaviour
{
    public RuntimePlatform platform;
    public bool show = true;

    private void Awake()
    {
        if (Application.platform == this.platform)
        {
            this.gameObject.SetActive(this.show);
        }
        else
        {
            this.gameObject.SetActive(!this.show);
        }
    }
}
