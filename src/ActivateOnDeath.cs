/*
 * Component whose Start and Update methods have empty bodies and do nothing.
 */
using UnityEngine; 

public class ActivateOnDeath : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
