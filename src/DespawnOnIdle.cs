/*
 * Destroys its GameObject after it settles: once it has moved less than DistanceError per frame
 * for MeasuresTillSleep frames in a row, a despawnTimeout countdown starts and is never cancelled.
 * A green gizmo sphere marks objects whose countdown is running.
 */
using UnityEngine; 

public class DespawnOnIdle : MonoBehaviour 
{
	public float despawnTimeout = 5;
	
	bool allowInteraction;
	
	Vector3 lastPosition;
	
	int calculationAmount = MeasuresTillSleep;
	
	const int MeasuresTillSleep = 10;
	const float DistanceError = 0.1f;
	
	float despawnTimeCheck;  
	
	void Start()
	{
		lastPosition = transform.position;
	}
	
	void Update()
	{
		// Waits for 10 consecutive frames of moving less than 0.1 before starting the despawn
		// countdown.
		if (!allowInteraction)
		{		
			if (Vector3.Distance(lastPosition, transform.position) < DistanceError)
			{
				calculationAmount--;
			}
			else
			{
				calculationAmount = MeasuresTillSleep;
			}
			
			if (calculationAmount == 0)
			{
				allowInteraction = true;
				calculationAmount = MeasuresTillSleep;
				
				despawnTimeCheck = despawnTimeout;
			}
		}
		else
		{
			despawnTimeCheck -= Time.deltaTime;
			
			// With a timeout of 0 the object is never destroyed, even after settling.
			if (despawnTimeCheck <= 0 && despawnTimeout != 0)
			{
				Destroy(gameObject);
			}	
		}

		lastPosition = transform.position;
	}
	
	void OnDrawGizmos()
	{
		if (allowInteraction == true)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
}
