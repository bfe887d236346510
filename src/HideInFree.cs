/*
 * Deactivates its GameObject every time the component is enabled, so the object stays hidden.
 */
using UnityEngine;

public class HideInFree : MonoBehaviour
{
    private void OnEnable()
    {
        this.gameObject.SetActive(false);
    }
}
