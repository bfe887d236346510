/*
 * When a player-tagged object collides and nothing is playing, this plays a random clip from
 * clips, or the source's own clip if clips is empty.
 */
using UnityEngine; 

[RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour
{
    public AudioClip[] clips;
    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == Config.PlayerTag && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().PlayOneShot((clips.Length == 0) ? GetComponent<AudioSource>().clip : clips[Random.Range(0, clips.Length)]);
        }
    }
}
