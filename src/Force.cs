/*
 * Pushes any collider tagged Medium that enters this trigger away horizontally with a force of 25.
 */
using UnityEngine;

public class Force : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		if(other.tag == "Medium"){
			
			Vector3 normal = other.transform.position - transform.position;
			normal = new Vector3(normal.x, 0, normal.z);
			normal.Normalize();
			normal *= 25;
			Rigidbody rb = (Rigidbody)other.transform.GetComponent("Rigidbody");
			rb.AddForce(normal);
		}
	}
}
