/*
 * Plays a random clip from sounds on awake, and again every frequency seconds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerBeeMee : MonoBehaviour {

	public AudioClip[] sounds;
	public float frequency = 30f;
	float delayTime = 0f;

	// Use this for initialization
	void Awake () {
		PlaySound();
	}
	
	// Update is called once per frame
	void Update () {
		delayTime += Time.deltaTime;
		if (delayTime >= frequency){
			PlaySound();
		}
	}

	public void PlaySound(){
		if (sounds.Length == 0){
			return;
		}
		// The timer only resets when a clip plays, so with an empty array PlaySound is retried
		// every frame.
		delayTime = 0f;
		GetComponent<AudioSource>().PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
	}
}
