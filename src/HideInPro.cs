/*
 * Calls SetActive(true) on its own GameObject whenever the component is enabled.
 */
using UnityEngine;

public class HideInPro : MonoBehaviour
{
    private void OnEnable()
    {
        this.gameObject.SetActive(true);
    }
}
