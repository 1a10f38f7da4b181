/*
 * Starts idle at a random point in the clip, with slowed idle and faster attack clips.
 */
using UnityEngine;

public class GiantRat : Enemy
{	
	// Use this for initialization
	void Start () 
	{
		animation["idle"].speed = 0.25f;
		animation["attack"].speed = 1.5f;
		float randomIdleTime = Random.Range(0,animation["idle"].length);
		animation["idle"].time = randomIdleTime;
		gameObject.animation.Play("idle");
	}
}
