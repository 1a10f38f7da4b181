/*
 * On its first physics step only, sets the rigidbody spinning with a random angular velocity below
 * 10 rad/s.
 */
using UnityEngine;

public class AddSomeForce : MonoBehaviour
{
	void Awake()
	{
		aChild = GetComponentsInChildren<Transform>()[1];		
	}
	
	bool done = false;	
	public Transform aChild;
	
	void FixedUpdate()
	{				
		if (done)
		{
			return;
		}
				
		done = true;		
		transform.rigidbody.angularVelocity = Random.insideUnitSphere * 10f;		
	}
}
