/*
 * Each frame puts this object midway between ball1 and ball2 and faces it along their joining line
 * turned 90° about world up; balls apart on +x give forward −z.
 */
using UnityEngine;

public class CentreAndPointMe : MonoBehaviour
{	
	public Transform ball1;
	public Transform ball2;
	
	void Start() 
	{	
	}
	
	// Update is called once per frame
	void Update() 
	{
		Vector3 delta = ball1.position - ball2.position;
		transform.position = ball2.position + 0.5f * delta;
		
		Vector3 searchVector = Vector3.up;
		transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(90f, searchVector) * delta, searchVector);
	}	
}
