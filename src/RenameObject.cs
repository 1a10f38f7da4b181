/*
 * At Start, unless deserializing, renames the object to a random integer from 0 to 99999.
 */
using UnityEngine;

public class RenameObject : MonoBehaviour 
{
	void Start()
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
	
		name = Random.Range(0, 100000).ToString();
	}
}
