/*
 * At Start, unless deserializing, destroys this object's DeletedComponent.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Delete Component")]
public class DeleteComponent : MonoBehaviour
{
	void Start()
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
	
		Destroy(GetComponent<DeletedComponent>());
	}
}
