/*
 * The static constructor registers three DelegateSupport function types for this class once; at
 * Start, unless deserializing, there is a 40% chance to spawn prefab 3 units away in a random
 * direction as a child.
 */
using UnityEngine;

public class CreateChildSphere : MonoBehaviour
{
	public Transform prefab;
	
	static CreateChildSphere()
	{
		DelegateSupport.RegisterFunctionType<CreateChildSphere, string>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, bool>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, Transform>();
	}
	
	void Start()
	{
		if (LevelSerializer.IsDeserializing)
		{	
			return;
		}
		
		if (Random.value < .4f)
		{
			Transform child = Instantiate(prefab, 
				transform.position + (Random.onUnitSphere * 3), 
				Quaternion.identity) as Transform;
			child.parent = transform;
		}
	}
}
