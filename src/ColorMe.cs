/*
 * Unless its UniqueIdentifier reports deserialization, Start runs a coroutine that fades the
 * material colour from its starting value to blue and back, without end.
 */
using UnityEngine;
using System.Collections;

public class ColorMe : MonoBehaviourEx
{	
	void Start()
	{
		UniqueIdentifier identifier = GetComponent<UniqueIdentifier>();
		if (identifier.IsDeserializing)
		{
			return;
		}
		
		StartCoroutine("DoColorMe");
	}
	
	IEnumerator DoColorMe()
	{
		Color color = renderer.material.color;
		Color target = Color.blue;
		while (true)
		{
			float t = 0;
			while (t < 1f)
			{
				renderer.material.color = Color.Lerp(color, target, t);
				// Dividing deltaTime by 3 makes each half of the fade last about three seconds.
				t += Time.deltaTime/3f;
				yield return null;
			}
			
			t = 0;
			while (t < 1f)
			{
				renderer.material.color = Color.Lerp(target, color, t);
				t += Time.deltaTime/3f;
				yield return null;
			}
		}
	}
}
