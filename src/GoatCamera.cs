using UnityEngine; 

[ExecuteInEditMode]
public class GoatCamera : MonoBehaviour
{
    public Transform target;

    public Vector3 positionOffset = Vector3.zero;
    public Vector3 lookAtOffset = Vector3.zero;

    public bool smoothCamera = true;
    public float followSmoothing = 3.0f;
    public float turnSmoothing = 1.0f;

    public Vector2 cameraTouchTurnRatio = Vector2.zero;
    public float cameraTouchReturnSpeed = 1.5f;

    Vector2 lastFingerPosition;
    bool isCameraDragging;

    Vector2 angleOffset;

    public bool locked
    {
        get;
        private set;
    }
    
    // Use this for initialization
    void Start()
    {
        if (target == null && Application.isPlaying)
        {
            GameObject p = GameObject.FindGameObjectWithTag(Config.PlayerTag);
            if (p != null)
            {
                target = p.transform;
            }
            else
            {
                Debug.LogWarning("GoatCamera > player not found");
                enabled = false;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Only presses between 30% and 85% of the screen height start a drag, so the top and
            // bottom UI stay clickable.
            if (Input.mousePosition.y / Screen.height < 0.85f)
            {
                if (Input.mousePosition.y / Screen.height > 0.3f)
                {
                    isCameraDragging = true;
                    lastFingerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    angleOffset = Vector2.zero;
                }
            }
        }

        if (isCameraDragging)
        {
            // The drag is measured in screen fractions, so the turn doesn't depend on resolution.
            // A swipe across the full width adds 1, which is scaled by cameraTouchTurnRatio.
            angleOffset.x += (lastFingerPosition.x - Input.mousePosition.x) / Screen.width;
            angleOffset.y += (lastFingerPosition.y - Input.mousePosition.y) / Screen.height;
            
            lastFingerPosition.x = Input.mousePosition.x;
            lastFingerPosition.y = Input.mousePosition.y;
        }
        else
        {
            float a = angleOffset.magnitude;
            
            if (a != 0)
            {
                // After release, the offset eases back by dividing each frame. With a speed of
                // 1.5, 0.3 becomes 0.2, then about 0.13. It snaps to zero below 0.01. A speed at
                // or below 1 never returns.
                angleOffset /= cameraTouchReturnSpeed;
                
                if (a < 0.01f && a > -0.01f)
                {
                    angleOffset = Vector2.zero;
                }
            }
        }
        
		if (Input.GetMouseButtonUp(0))
        {
            isCameraDragging = false;
        }
    }

    private void LateUpdate()
	{
		// While locked, the camera keeps its pose so other code can drive it.
		if (locked) return;

        if (smoothCamera)
        {
            SmoothUpdate();
        }
        else
        {
            InstantUpdate();
        }
    }
    
    void InstantUpdate()
    {
        if (target != null)
        {
            Vector3 v_pos = target.position + target.rotation * Quaternion.Euler(angleOffset.y * cameraTouchTurnRatio.y, angleOffset.x * cameraTouchTurnRatio.x, 0) * positionOffset;

            transform.position = v_pos;
            transform.LookAt(target.position + lookAtOffset);
        }
    }
    
    void SmoothUpdate()
    {
        if (target != null)
        {
            Vector3 targetPos = target.position;
            Quaternion targetRot = target.rotation;

            // instead of following in an arc, follow as if we are following the character rotation
            // meaning, if the player rotates to their left, the camera will follow them.. just as usual.
            // But if the rotation is held to continue turning to the left, the camera WONT do that, but rather
            // rotate around until its on the left again.
            // This makes a more robust following camera, because when it turns, it feels fair
            // also like a chase camera :)
            Vector3 newPos = target.position + target.rotation * Quaternion.Euler(angleOffset.y * cameraTouchTurnRatio.y, angleOffset.x * cameraTouchTurnRatio.x, 0) * positionOffset;
            // Time-scaled interpolation gives exponential-like catch-up. A factor of 3 at 60 fps
            // moves about 5% of the gap per frame.
            transform.position = Vector3.Lerp(transform.position, newPos, (Time.smoothDeltaTime * followSmoothing));
            
            // make the camera look at the player
            Quaternion newRot = Quaternion.LookRotation(targetPos + lookAtOffset - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, newRot, (Time.smoothDeltaTime * turnSmoothing));
        }
    }
	
	public void Lock()
	{
		Debug.Log("GoatCamera > lock");
		locked = true;
	}
	
	public void Unlock()
	{
		Debug.Log("GoatCamera > unlock");
		locked = false;
	}
}
