/*
 * Switches a kinematic body to falling physics with gravity when the player touches it or anything
 * hits it hard enough, and stops its animations.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class WakeOnTouch : MonoBehaviour {

	private bool activated;

	void OnEnable(){
		activated = false;
	}

	void OnCollisionEnter(Collision collision){
		if (!enabled){
			return;
		}

		// Anything hitting at a relative speed above 5 wakes it: a hit at 6 does, while a hit at 4
		// only does if it is tagged as the player.
		if (collision.gameObject.tag == Config.PlayerTag || collision.relativeVelocity.magnitude > 5f){
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().useGravity = true;
			activated = true;
			
			if (GetComponent<Animation>() != null){
				GetComponent<Animation>().Stop();
			}
			
			Animator anim = GetComponent<Animator>();
			if (anim){
				anim.StopPlayback();
				anim.enabled = false;
				
				// Only bodies with an Animator get this small push from the first contact point,
				// within a radius of 1.
				GetComponent<Rigidbody>().AddExplosionForce(100f, collision.contacts[0].point, 1f, -0.5f);
			}
		}
	}
}
