/*
 * A ScriptableObject holding one float, randomised between 0 and 1 when an instance is created.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/AdditionalData")]
public class AdditionalData : ScriptableObject
{
	public float value = Random.value;	
}
