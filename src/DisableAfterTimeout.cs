/*
 * Deactivates its GameObject timeout seconds after each enable, and Reset restarts the countdown
 * without re-enabling it.
 */
using UnityEngine; 

public class DisableAfterTimeout : MonoBehaviour
{
    public float timeout;

    float liveTime;

    void OnEnable()
    {
        liveTime = timeout;
    }

    void Update()
    {
        liveTime -= Time.deltaTime;

        if (liveTime <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void Reset()
    {
        liveTime = timeout;
    }
}
