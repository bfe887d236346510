/*
 * Ambient character that picks a random material at Start. Each frame, with probability
 * waveChance, it sets the animator's RandomValue to 1–5 and may play a random sound. The next
 * frame resets the value to 0, so it acts as a one-frame trigger.
 */
using UnityEngine; 

[RequireComponent(typeof(AudioSource))]
public class Dude : MonoBehaviour 
{
	[SerializeField] protected Animator controller;
	[SerializeField] protected Material[] materials;
	[SerializeField] protected AudioClip[] sounds;
	
	int randomWave;
	[SerializeField] protected float waveChance = 0.001f;
	
	void Start()
	{
		if (materials.Length > 0)
		{
			Renderer r = GetComponentInChildren<Renderer>();
			r.material = materials[Random.Range(0, materials.Length)];
		}
	}
	
	void Update()
	{
		if (randomWave != 0)
		{
			randomWave = 0;
			controller.SetInteger("RandomValue", randomWave);	
		}
		
		if(Random.value < waveChance)
		{
			GenerateWave();
		}	
	}
	
	void GenerateWave()
	{
		randomWave = Random.Range(1, 6);
		controller.SetInteger("RandomValue", randomWave);
		
		if (sounds.Length > 0)
		{
			GetComponent<AudioSource>().PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
		}
	}
}
