/*
 * Pushes a bike-tagged collider forward by an instant, mass-independent velocity change.
 */
using UnityEngine;

public class BoosterRamp : MonoBehaviour {

	public float forceAmount = 100f;

	void OnTriggerEnter(Collider other){
		if (other.tag == Config.BikeTag){
			other.GetComponent<Rigidbody>().AddForce(other.transform.forward * forceAmount, ForceMode.VelocityChange);
		}
	}
}
