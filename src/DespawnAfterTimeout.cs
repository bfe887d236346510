/*
 * Destroys its GameObject despawnTimeout seconds after Start, five by default.
 */
using UnityEngine; 

public class DespawnAfterTimeout : MonoBehaviour 
{
	public float despawnTimeout = 5;
	
	void Start()
	{
		Destroy(gameObject, despawnTimeout);
	}
}
