/*
 * Turns a parked vehicle into a bike the player can ride once the player walks within
 * interactionDistance of it. Update sets up lazily, then waits for the player to come close;
 * ActivateBikeMode unpauses the physics, shows the rider and notifies gameState. While active,
 * Update maps VirtualInput's Fire, Jump and horizontal axis onto the vehicle controller each
 * frame. DeactivateBikeMode, called from outside, puts the bike back at its spawn pose with the
 * brake held and physics paused.
 */
using UnityEngine;

public class BikeController : MonoBehaviour {

	[SerializeField]
	protected EVP.VehicleController carControl;
	[SerializeField]
	protected EVP.RigidbodyPause rigidbodyPause;

	public GameState gameState;
	public float interactionDistance = 2f;
	public GameObject giraffeOnBike;
	[SerializeField]
	protected AudioClip ActivateClip;

	private Transform playerTransform;
	private bool activated;
	
	// keep track of the initial position/rotation
	private Vector3 spawnPosition;
	private Quaternion spawnRotation;

	private Vector2 movement = Vector2.zero;

	public MonoBehaviour[] carComponents;

	private void Initialize(){
		// The component disables itself when GameRoot or gameState is missing; if only
		// GameRoot.Player is null, Update calls this again on the next frame.
		if (GameRoot.instance == null || gameState == null){
			Debug.LogWarning("BikeController > can't find GameRoot or GameState, cancelling");
			enabled = false;
			return;
		}
		
		playerTransform = GameRoot.Player;

		// remember initial position and rotation
		spawnPosition = transform.position;
		spawnRotation = transform.rotation;

		// The vehicle stays paused until the player reaches it.
		rigidbodyPause.pause = true;
	}
	// Update is called once per frame
	void Update () {
		if (playerTransform == null){
			Initialize();
			if (playerTransform == null){
				return;
			}
		}

		if (!activated){
			// Squared distances avoid a square root: with the default 2, the bike activates at a
			// squared distance of 4 or less.
			if ((transform.position - playerTransform.position).sqrMagnitude <= interactionDistance * interactionDistance){
				ActivateBikeMode();
				// Driving input starts on the next frame.
				return;
			}
		}
		if (activated){
			carControl.throttleInput = (VirtualInput.GetButton(VirtualInput.Button.Fire)) ? 1f : 0f;
			
			carControl.brakeInput = 0f;
			// Jump brakes at 5 or more forward speed and reverses below it: at 6 the brake is 1,
			// at 3 the throttle becomes -1 and overrides Fire.
			if (VirtualInput.GetButton(VirtualInput.Button.Jump)) {
				if (transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).z >= 5f) {
					carControl.brakeInput = 1f;
				} else {
					carControl.throttleInput = -1f;		
				}
			}

			carControl.steerInput = VirtualInput.GetAxis(VirtualInput.Axis.Horizontal);

			DebugHUD.Log("Car","motor: " + carControl.throttleInput +", brake: " + carControl.brakeInput +", steer: " + carControl.steerInput.ToString("F2") +", vel: " + transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).z.ToString("F3"));
		}
	}

	void ActivateBikeMode(){
		activated = true;
		giraffeOnBike.SetActive(true);
		gameState.ActivateBikeMode(this);
		rigidbodyPause.pause = false;
		AudioSource.PlayClipAtPoint(ActivateClip, transform.position);
	}

	public void DeactivateBikeMode(){
		// If the player is still within reach, the next Update activates the bike again.
		activated = false;
		giraffeOnBike.SetActive(false);
		// reset position and rotation
		transform.position = spawnPosition;
		transform.rotation = spawnRotation;
		// reset controls
		carControl.throttleInput = 0f;
		// The brake is left fully on so the reset bike does not roll.
		carControl.brakeInput = 1f;
		carControl.steerInput = 0f;
		// reset physics
		GetComponent<Rigidbody>().Sleep();
		rigidbodyPause.pause = true;
	}	
}
