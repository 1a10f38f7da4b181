/*
 * Doubles the attack and hit clip speeds, starts idle at a random time, and plays m_audioHex on
 * the howl event.
 */
using UnityEngine;

public class Wolf : Enemy 
{	
	// Use this for initialization
	void Start () 
	{
		animation["attack"].speed = 2f;
		animation["getHit"].speed = 2f;
		float randomIdleTime = Random.Range(0,animation["idle"].length);
		animation["idle"].time = randomIdleTime;
		gameObject.animation.Play("idle");
	}
	
	public void AnimEvent_Howl() {
		audio.PlayOneShot(m_audioHex);
	}
}
