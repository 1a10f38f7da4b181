/*
 * Starts its idle clip at a random time within the clip's length.
 */
using UnityEngine;

public class Lagomorph : Enemy 
{	
	// Use this for initialization
	void Start () 
	{
		float randomIdleTime = Random.Range(0,animation["idle"].length);
		animation["idle"].time = randomIdleTime;
		gameObject.animation.Play("idle");
	}
}
