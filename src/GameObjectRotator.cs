using UnityEngine;

public class GameObjectRotator : MonoBehaviour {

	public float speed = 1f;
	public Vector3 axis = Vector3.forward;
	public Space rotationSpace = Space.Self;

	// Update is called once per frame
	void Update () {
		// speed is in degrees per second.
		transform.Rotate(axis, speed * Time.deltaTime, rotationSpace);
	}
}
