/*
 * Kill raises onDeath with this object; with no subscriber, it does nothing.
 */
using UnityEngine;

public class DamageManager : MonoBehaviour {
    public delegate void DeathDelegate(GameObject target);
    public event DeathDelegate onDeath;

    public void Kill() {
        if (onDeath != null) {
            onDeath(gameObject);
        }
    }
}
