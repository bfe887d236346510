/*
 * Reads VirtualInput every frame into movement and firing and jumping flags. Fire and jump events
 * are raised on a press, or every frame while Fire is held when auto fire is on. Health changes
 * through ApplyDamage and Heal, which clamp it to 0..maxHealth and raise their events. The static
 * helpers measure direction against the main camera.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public delegate void ActionDelegate();
	public delegate void SimpleActionDelegate();
	public delegate void HealthDelegate(int decrease, int total);

	public event ActionDelegate onJump;
	public event ActionDelegate onFire;
	public event SimpleActionDelegate onPlayerHealed;
	public event SimpleActionDelegate onPlayerReloaded;
	public event HealthDelegate onHealthDecrease;

	public int maxHealth;
	public bool isAutoFire;

	public float xAxisStrength = 120f;
	public float yAxisStrength = 7f;
	public bool canJump = true;

	public Vector3 movement {get; private set;}
	public bool isFiring {get; private set;}
	public bool isJumping {get; private set;}
	public int health {get; private set;}

	void Start(){
		health = maxHealth;
		// The Vector2 widens to a Vector3 with z set to 0.
		movement = Vector2.zero;
		isJumping = false;
		isFiring = false;
	}

	void Update(){
		movement = new Vector2(VirtualInput.GetAxis(VirtualInput.Axis.Horizontal) * xAxisStrength, VirtualInput.GetAxis(VirtualInput.Axis.Vertical) * yAxisStrength);
	
		// This reads as (not firing and Fire just pressed) or (firing and auto fire). isFiring
		// still holds last frame's state here.
		if (!isFiring && VirtualInput.GetButtonDown(VirtualInput.Button.Fire) || (isFiring && isAutoFire)){
			if (onFire != null){
				onFire();
			}
		}  
		if (!isJumping && VirtualInput.GetButtonDown(VirtualInput.Button.Jump) && onJump != null && canJump){
			onJump();
		}

		// These are updated after the checks above, so those checks compare against the previous
		// frame.
		isFiring = VirtualInput.GetButton(VirtualInput.Button.Fire);
		isJumping = VirtualInput.GetButton(VirtualInput.Button.Jump);
	}

	public void ApplyDamage(int amount){
		health -= amount;
		// The event still reports the full amount: at health 10 with damage 15, health becomes 0
		// and decrease is 15.
		health = health < 0 ? 0 : health;
		if (onHealthDecrease != null){
			onHealthDecrease(amount, health);
		}
	}

	public void Heal(int amount){
		health += amount;
		// The healed event is raised even when health was already at maxHealth.
		health = health > maxHealth ? maxHealth : health;
		if (onPlayerHealed != null){
			onPlayerHealed();
		}
	}

	public void Heal(){
		// The cast truncates: with maxHealth 100 and a HealPercent of 0.25, this heals 25.
		Heal ((int)(maxHealth * Config.HealPercent));
	}


	// get player direction
	static public Vector3 lookDirection {
		get {
			return Camera.main.transform.forward;
		}
	}

	// get the relative heading between given target position and player look direction
	static public float GetTargetHeading(Vector3 targetPosition){
		Transform camTransform = Camera.main.transform;
		// Returns 1 for a target straight ahead, 0 for one to the side and -1 for one behind.
		return Vector3.Dot(camTransform.forward, (targetPosition - camTransform.position).normalized);
	}
}
