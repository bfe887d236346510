using UnityEngine;

/// <summary>
/// NGUI thumbstick: while dragged, the thumb follows the touch clamped to the back widget's half
/// width, and axis holds the scaled offset.
/// </summary>
public class TouchJoystick : MonoBehaviour {

	public UIWidget back;
	public UIWidget thumb;

	Vector2 centerPoint;			// The center point of the joystick

	Vector2 size;					// The size of the thumb

	bool thumbDrag= false;			// Is the thumb being dragged

	public Vector2 axis {get; private set;}		// The outpur value of the joystick movement, from -1..1 horizontally and vertically

	float radius;					// the size of the joystick

	/// <summary>
	/// The NGUI touch id taken on press; negative ids are mouse input.
	/// </summary>
	int touchID;

	// Use this for initialization
	void Start () {
		axis = Vector2.zero;
		size = new Vector2 (back.width, back.height);
		radius = size.x / 2;

	}
	
	// Update is called once per frame
	void Update () {

		if(thumbDrag == true) {
			
			// Follows the touch whose finger pressed the thumb; falls back to the mouse position when
			// the id is negative or no touch has it.
			Vector2 screenPos = Input.mousePosition;
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch(i).fingerId == touchID) screenPos = Input.GetTouch(i).position;
			}
			Vector3 point = GetRelativeMousePosition(screenPos);
			float tLength = point.magnitude;				// Get the length of the vector
			
			if(tLength > radius) {							// If the vector is bigger than the joystick clamp it
				point *= radius / tLength;					// This is a magic that shortens lentgh of the vector to radius
			}
			
			thumb.transform.localPosition = point;
			
			// Calculate the output variable axis.x/axis.y
			axis = new Vector2(point.x / radius, point.y / radius);
			
			// Apply quadratic scaling
			axis = new Vector2(Mathf.Sign(axis.x)*axis.x*axis.x, Mathf.Sign(axis.y)*axis.y*axis.y);
		}
	}
	
	public void OnThumbPress(){					// This function is executed when the thumb is pressed
		thumbDrag = true;
		touchID = UICamera.currentTouchID;
	}
	
	public void OnThumbRelease() {				// This function is executed when the thumb is released
		thumbDrag = false;
		thumb.transform.localPosition = Vector3.zero;
		axis = Vector2.zero;

		DebugHUD.Log ("Joystick","axis: " + axis.ToString("F2"));
	}
	
	/// <summary>
	/// Needs the UI camera for this layer; the result is in the back widget's local space, centred
	/// on it.
	/// </summary>
	Vector3 GetRelativeMousePosition(Vector2 screenPos){
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);	// Find the camera that is rendering the UI
		Vector3 tp = cam.ScreenToWorldPoint(screenPos);					// Convert screen position to world position
				// Convert world position to the local space of the gameobject this script is attached to (the back)
		Vector3 relative = back.transform.worldToLocalMatrix.MultiplyPoint3x4(tp);
		return relative;
	}
}
