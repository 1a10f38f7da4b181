using UnityEngine;

public class OpenDoor : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.B))
		{
			// The push lands 0.3 units to the side of the centre along world x, so the body turns
			// as well as moves.
			rigidbody.AddForceAtPosition(
				Vector3.forward * 10, 
				transform.position + new Vector3(0.3f, 0, 0), 
				ForceMode.Impulse);
		}
	}
}
